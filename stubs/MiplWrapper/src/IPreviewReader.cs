// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: reads previews and thumbnails.
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    public interface IPreviewReader
    {
        IResult<BitmapFrame> GetPreview(string fileName, Size requestedSize, bool useEmbedded, string colorProfile, ColorContext colorContext);
        IResult<BitmapFrame> GetResizedPreviewFromImageData(MiplImageData data, Size size, string colorProfile, ColorContext colorContext);
        IResult<IMiplImage> GetThumbnail(string fileName, string guid, Size requestedSize);
        IResult<IMiplImage> OpenThumbnail(string fileName, Size requestedSize);
    }
}
