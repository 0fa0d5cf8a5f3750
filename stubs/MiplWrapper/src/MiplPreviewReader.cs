// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: reads previews and thumbnails.
// No file is decoded: previews are blank frames of the size asked for, and no thumbnail is held.
using System.Drawing;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    public class MiplPreviewReader : IPreviewReader
    {
        private readonly IResultFactory _resultFactory;

        public MiplPreviewReader(IResultFactory resultFactory)
        {
            _resultFactory = resultFactory;
        }

        public IResult<BitmapFrame> GetPreview(string fileName, Size requestedSize, bool useEmbedded, string colorProfile, ColorContext colorContext)
        {
            return BlankFrame(File.Exists(fileName) ? requestedSize : Size.Empty);
        }

        public IResult<BitmapFrame> GetResizedPreviewFromImageData(MiplImageData data, Size size, string colorProfile, ColorContext colorContext)
        {
            return BlankFrame(data != null ? size : Size.Empty);
        }

        public IResult<IMiplImage> GetThumbnail(string fileName, string guid, Size requestedSize)
        {
            // A height of -1 asks for the image's own ratio, which a blank image has not: it is square.
            var size = requestedSize.Height < 0 ? new Size(requestedSize.Width, requestedSize.Width) : requestedSize;
            return BlankImage.Result<IMiplImage>(_resultFactory, File.Exists(fileName) ? new MiplImage(_resultFactory, size) : null);
        }

        public IResult<IMiplImage> OpenThumbnail(string fileName, Size requestedSize)
        {
            return _resultFactory.CreateResult<IMiplImage>();
        }

        private IResult<BitmapFrame> BlankFrame(Size size)
        {
            var image = BlankImage.Create(size);
            return BlankImage.Result(_resultFactory, image != null ? BitmapFrame.Create(image) : null);
        }
    }
}
