/*
 * Code-behind for the modal catalog window; it only loads the XAML, and the caller supplies
 * behaviour through DataContext.
 */
using System.Windows;

namespace Sydalin.DAM.CatalogWasNotFoundDialog.Views
{
    internal partial class CatalogWasNotFoundView : Window
    {
        public CatalogWasNotFoundView()
        {
            InitializeComponent();
        }
    }
}
