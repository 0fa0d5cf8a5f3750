/*
 * Loads its XAML, then binds it to a new ProgressIndicatorViewModel, so each instance subscribes
 * to the progress events separately through its own model.
 */
using Common.ProgressIndicator.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Common.ProgressIndicator.Views
{
    /// <summary>
    /// Interaction logic for ProgressIndicatorView.xaml
    /// </summary>
    public partial class ProgressIndicatorView : UserControl
    {
        public ProgressIndicatorView()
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
