/*
 * Code-behind for the top menu control, which only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Sydalin4.Views
{
    public partial class TopMenuView : UserControl
    {
        public TopMenuView()
        {
            InitializeComponent();
        }
    }
}
