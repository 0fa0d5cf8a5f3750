/*
 * Code-behind for the button styles; its constructor runs no code of its own.
 */
using System.Windows;

namespace Sydalin4.TopToolBar.Styles
{
    public partial class ButtonStyles
    {
        public ButtonStyles()
        {
        }
    }
}
