/*
 * Code-behind for the sharpen settings control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Common.BatchProcessing.Views.Settings
{
    public partial class SharpenView : UserControl
    {
        public SharpenView()
        {
            InitializeComponent();
        }
    }
}
