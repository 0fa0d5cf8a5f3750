/*
 * WPF user control whose constructor only loads the elements declared in its paired XAML markup.
 */
using System.Windows.Controls;

namespace Common.Brush.Views
{
    /// <summary>
    /// Interaction logic for ToolBarBrushSydalin4View.xaml
    /// </summary>
    public partial class ToolBarBrushSydalin4View : UserControl
    {
        public ToolBarBrushSydalin4View()
        {
            // Must run first in the constructor, or the markup's elements are never created.
            InitializeComponent();
        }
    }
}
