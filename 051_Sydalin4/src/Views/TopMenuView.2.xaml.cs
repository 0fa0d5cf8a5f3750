/*
 * Top menu view; its constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sydalin4.Views
{
    public partial class TopMenuView
    {
        public TopMenuView()
        {
            InitializeComponent();
        }
    }
}
