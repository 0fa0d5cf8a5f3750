/*
 * Loads its XAML and gives each instance its own ProgressIndicatorViewModel, so every view gets a
 * separate model with its own event subscriptions.
 */
using Common.ProgressIndicator.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Common.ProgressIndicator.Views
{
    /// <summary>
    /// Interaction logic for AuroraProgressIndicatorView.xaml
    /// </summary>
    public partial class AuroraProgressIndicatorView : UserControl
    {
        public AuroraProgressIndicatorView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            var viewModel = new ProgressIndicatorViewModel();
            DataContext = viewModel;
        }
    }
}
