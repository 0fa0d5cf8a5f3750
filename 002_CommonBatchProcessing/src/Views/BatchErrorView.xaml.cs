/*
 * Code-behind for the batch error control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Common.BatchProcessing.Views
{
    public partial class BatchErrorView : UserControl
    {
        public BatchErrorView()
        {
            InitializeComponent();
        }
    }
}
