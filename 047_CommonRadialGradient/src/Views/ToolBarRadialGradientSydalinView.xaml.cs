/*
 * Code-behind for the toolbar that RadialGradientViewModel creates for four application IDs; its
 * constructor only loads the XAML.
 */
using System.Windows.Controls;


namespace Common.RadialGradient.Views
{
    /// <summary>
    /// Interaction logic for ToolBarRadialGradientSydalinView.xaml
    /// </summary>
    public partial class ToolBarRadialGradientSydalinView : UserControl
    {
        public ToolBarRadialGradientSydalinView()
        {
            this.InitializeComponent();
        }
    }
}
