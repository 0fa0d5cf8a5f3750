/*
 * Code-behind for the naming segment control; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Common.BatchProcessing.Views.Settings
{
    public partial class NamingSegmentView : UserControl
    {
        public NamingSegmentView()
        {
            InitializeComponent();
        }
    }
}
