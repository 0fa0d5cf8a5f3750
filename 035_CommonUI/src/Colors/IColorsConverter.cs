/*
 * Declares conversion of a hex colour string into a solid WPF brush.
 */
using System.Windows.Media;

namespace Common.UI.Colors
{
    public interface IColorsConverter
    {
        SolidColorBrush FromHex(string hexColor);
    }
}
