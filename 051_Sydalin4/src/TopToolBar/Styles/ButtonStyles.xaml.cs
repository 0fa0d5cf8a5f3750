using System.Windows;
using System.Windows.Controls;

namespace Sydalin4.TopToolBar.Styles
{
    /// <summary>
    /// Interaction logic for ButtonStyles.xaml
    /// </summary>
    public partial class ButtonStyles : ResourceDictionary
    {
        /// <summary>
        /// Empty code-behind for a XAML resource dictionary; it adds no logic.
        /// </summary>
        public ButtonStyles()
        {
        }
    }
}
