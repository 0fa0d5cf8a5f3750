/*
 * Code-behind for the processing control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Common.BatchProcessing.Views
{
    public partial class ProcessingView : UserControl
    {
        public ProcessingView()
        {
            InitializeComponent();
        }
    }
}
