/*
 * Code-behind for the batch finish control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Common.BatchProcessing.Views
{
    public partial class BatchFinishView : UserControl
    {
        public BatchFinishView()
        {
            InitializeComponent();
        }
    }
}
