/*
 * Code-behind for a WPF toolbar user control that only loads its markup.
 */
using System.Windows.Controls;

namespace Common.CloneAndStamp.Views
{
    /// <summary>
    /// Interaction logic for ToolBarCloneAndStampSydalin4View.xaml
    /// </summary>
    public partial class ToolBarCloneAndStampSydalin4View : UserControl
    {
        public ToolBarCloneAndStampSydalin4View()
        {
            // Without this call, the elements declared in the markup are never built.
            InitializeComponent();
        }
    }
}
