/*
 * Code-behind for the naming settings control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Common.BatchProcessing.Views.Settings
{
    public partial class NamingView : UserControl
    {
        public NamingView()
        {
            InitializeComponent();
        }
    }
}
