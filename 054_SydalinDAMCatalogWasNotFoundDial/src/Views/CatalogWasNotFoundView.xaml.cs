/*
 * Defines a WPF window whose content comes from its paired XAML markup.
 */
using System.Windows;

namespace Sydalin.DAM.CatalogWasNotFoundDialog.Views
{
    internal partial class CatalogWasNotFoundView : Window
    {
        public CatalogWasNotFoundView()
        {
            // Builds the XAML-declared elements; they cannot be used before this runs.
            InitializeComponent();
        }
    }
}
