/*
 * Loads the view's markup and adds no behavior of its own.
 */
using System.Windows.Controls;

namespace Sydalin4.MainContent.Views
{
    public partial class MainContentView : UserControl
    {
        public MainContentView()
        {
            InitializeComponent();
        }
    }
}
