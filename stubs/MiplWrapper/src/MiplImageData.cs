// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: image pixel data.
// The data of a blank image: every pixel is zero.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    public class MiplImageData : IMiplImageData
    {
        private readonly IResultFactory _resultFactory;
        private readonly Size _size;

        public MiplImageData(IResultFactory resultFactory, Size size)
        {
            _resultFactory = resultFactory;
            _size = size;
        }

        public Size GetSize() => _size;

        public IResult<BitmapSource> GetImage(Size size) => BlankImage.Result(_resultFactory, BlankImage.Create(size));

        public IEnumerable<ColorData> GetPixels(Rectangle rect)
        {
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    yield return new ColorData(new System.Windows.Point(x, y), default);
                }
            }
        }
    }
}
