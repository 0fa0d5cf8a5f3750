// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project.
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    /// <summary>
    /// Nothing is rendered: images handed out are blank bitmaps of the size asked for.
    /// </summary>
    internal static class BlankImage
    {
        public static BitmapSource Create(Size size)
        {
            if (size.Width <= 0 || size.Height <= 0)
            {
                return null;
            }
            return BitmapSource.Create(size.Width, size.Height, 96, 96, PixelFormats.Bgra32, null,
                new byte[size.Width * size.Height * 4], size.Width * 4);
        }

        public static IResult<T> Result<T>(IResultFactory factory, T data)
        {
            var result = factory.CreateResult<T>();
            result.SetResult(data);
            return result;
        }
    }
}
