/*
 * Code-behind for the resize settings control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Common.BatchProcessing.Views.Settings
{
    public partial class ResizeView : UserControl
    {
        public ResizeView()
        {
            InitializeComponent();
        }
    }
}
