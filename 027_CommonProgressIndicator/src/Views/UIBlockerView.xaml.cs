using Common.ProgressIndicator.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Common.ProgressIndicator.Views
{
    /// <summary>
    /// Interaction logic for UIBlockerView.xaml
    /// </summary>
    public partial class UIBlockerView : UserControl
    {
        /// <summary>
        /// The blocker gets its own view model, which listens for block and unblock messages on its
        /// own.
        /// </summary>
        public UIBlockerView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            var viewModel = new UIBlockerViewModel();
            DataContext = viewModel;
        }
    }
}
