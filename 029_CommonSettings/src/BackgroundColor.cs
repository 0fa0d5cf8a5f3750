/*
 * Pairs a display name with the brush it labels, as one entry among the background color choices.
 */
using System.Windows.Media;

namespace Common.Settings
{
    public class BackgroundColor
    {
        public BackgroundColor(string name, SolidColorBrush color)
        {
            Name = name;
            Color = color;
        }

        public string Name { get; set; }
        public SolidColorBrush Color { get; set; }
    }
}
