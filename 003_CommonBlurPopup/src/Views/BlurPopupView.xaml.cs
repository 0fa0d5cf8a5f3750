/*
 * Code-behind for the blur popup view: after InitializeComponent it creates a BlurPopupViewModel
 * and makes it the DataContext.
 */
using Common.BlurPopup.ViewModels;
using System.Windows.Controls;

namespace Common.BlurPopup.Views
{
    public partial class BlurPopupView : UserControl
    {
        public BlurPopupView()
        {
            InitializeComponent();

            LoadDataContext();
        }

        private void LoadDataContext()
        {
            BlurPopupViewModel viewModel = new BlurPopupViewModel();
            DataContext = viewModel;
        }
    }
}
