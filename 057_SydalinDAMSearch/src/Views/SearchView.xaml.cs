/*
 * Code-behind for the search view; it only loads the XAML-defined component.
 */
using System.Windows.Controls;

namespace Sydalin.DAM.Search.Views
{
    public partial class SearchView : UserControl
    {
        public SearchView()
        {
            InitializeComponent();
        }
    }
}
