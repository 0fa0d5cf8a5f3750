using System.Windows.Controls;

namespace Common.LinearGradient.Views
{
  /// <summary>
  /// Interaction logic for ToolBarLinearGradientAuroraView.xaml
  /// </summary>
  public partial class ToolBarLinearGradientAuroraView : UserControl
  {
    /// <summary>
    /// This toolbar view is never created here; the view model makes the Sydalin toolbar for every
    /// application ID it handles.
    /// </summary>
    public ToolBarLinearGradientAuroraView()
    {
      InitializeComponent();
    }
  }
}
