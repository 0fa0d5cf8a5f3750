/*
 * Code-behind for the Aurora variant of the radial gradient toolbar; its constructor only loads
 * the XAML layout.
 */
using System.Windows.Controls;


namespace Common.RadialGradient.Views
{
    /// <summary>
    /// Interaction logic for ToolBarRadialGradientAuroraView.xaml
    /// </summary>
    public partial class ToolBarRadialGradientAuroraView : UserControl
    {
        public ToolBarRadialGradientAuroraView()
        {
            InitializeComponent();
        }
    }
}
