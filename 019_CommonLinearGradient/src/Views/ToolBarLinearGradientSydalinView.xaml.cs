/*
 * Code-behind for the toolbar view that LinearGradientViewModel creates in Init.
 */
using System.Windows.Controls;

namespace Common.LinearGradient.Views
{
  public partial class ToolBarLinearGradientSydalinView : UserControl
  {
    public ToolBarLinearGradientSydalinView()
    {
      InitializeComponent();
    }
  }
}
