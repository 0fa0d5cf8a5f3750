/*
 * Code-behind of the filter view; it only loads its markup.
 */
using System.Windows.Controls;

namespace Sydalin4.Filters.Views
{
    public partial class FilterView : UserControl
    {
        public FilterView()
        {
            InitializeComponent();
        }
    }
}
