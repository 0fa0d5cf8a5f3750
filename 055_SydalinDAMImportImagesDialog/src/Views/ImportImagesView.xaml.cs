using System.Windows;

namespace Sydalin.DAM.ImportImagesDialog.Views
{
    public partial class ImportImagesView : Window
    {
        /// <summary>
        /// DataContext is set by the caller; bindings expect an ImportImagesViewModel.
        /// </summary>
        public ImportImagesView()
        {
            InitializeComponent();
        }
    }
}
