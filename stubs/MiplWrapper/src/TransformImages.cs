// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: the images a transform is shown with.
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    public class TransformImages
    {
        public IResult<BitmapSource> Foreground { get; set; }
        public IResult<BitmapSource> Background { get; set; }
    }
}
