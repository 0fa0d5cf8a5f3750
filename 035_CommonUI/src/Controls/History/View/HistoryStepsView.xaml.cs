/*
 * Code-behind that only loads the XAML-defined history steps view.
 */
namespace Common.UI.Controls.History.View
{
    using System.Windows.Controls;

    public partial class HistoryStepsView : UserControl
    {
        public HistoryStepsView()
        {
            InitializeComponent();
        }
    }
}
