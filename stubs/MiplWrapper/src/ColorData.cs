// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: one sampled pixel.
namespace MiplWrapper
{
    /// <summary>
    /// A pixel position with its colour.
    /// </summary>
    public class ColorData
    {
        private readonly System.Windows.Point _pixel;
        private readonly System.Windows.Media.Color _color;

        public ColorData(System.Windows.Point pixel, System.Windows.Media.Color color)
        {
            _pixel = pixel;
            _color = color;
        }

        public System.Windows.Point Pixel()
        {
            return _pixel;
        }

        public System.Windows.Media.Color Color()
        {
            return _color;
        }
    }
}
