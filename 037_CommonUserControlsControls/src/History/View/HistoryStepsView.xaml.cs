/*
 * WPF user control whose constructor builds its visual content from markup.
 */
using System.Windows.Controls;

namespace Common.UserControls.Controls.History.View
{
    public partial class HistoryStepsView : UserControl
    {
        public HistoryStepsView()
        {
            InitializeComponent();
        }
    }
}
