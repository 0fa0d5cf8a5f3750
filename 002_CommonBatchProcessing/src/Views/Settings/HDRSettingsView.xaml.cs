/*
 * Code-behind for the HDR settings control; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Common.BatchProcessing.Views.Settings
{
    public partial class HDRSettingsView : UserControl
    {
        public HDRSettingsView()
        {
            InitializeComponent();
        }
    }
}
