/*
 * A second toolbar user control that likewise only loads its declared markup when constructed.
 */
using System.Windows.Controls;

namespace Common.CloneAndStamp.Views
{
    /// <summary>
    /// Interaction logic for ToolBarCloneAndStampSydalinView.xaml
    /// </summary>
    public partial class ToolBarCloneAndStampSydalinView : UserControl
    {
        public ToolBarCloneAndStampSydalinView()
        {
            // This must run before any named child element is accessed.
            InitializeComponent();
        }
    }
}
