/*
 * Code-behind for the presets control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Common.BatchProcessing.Views.Settings
{
    public partial class PresetsView : UserControl
    {
        public PresetsView()
        {
            InitializeComponent();
        }
    }
}
