// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: an engine image.
// Holds no pixels: it knows its size and the compressed data it was made from.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    public class MiplImage : IMiplImage, IMiplImageData
    {
        private readonly IResultFactory _resultFactory;
        private readonly List<byte> _compressedData;
        private readonly Size _size;

        public MiplImage(IResultFactory resultFactory, IConvertImageHelper helper, List<byte> compressedData)
        {
            _resultFactory = resultFactory;
            _compressedData = compressedData;
        }

        internal MiplImage(IResultFactory resultFactory, Size size)
        {
            _resultFactory = resultFactory;
            _size = size;
        }

        public Size GetSize() => _size;

        public bool GetIsRaw() => false;

        public IResult<BitmapSource> GetImage() => GetImage(_size);

        /// <summary>
        /// Each request gives a blank bitmap of the asked size, where the engine renders the image;
        /// the other GetImage overloads and GetThumbnail end here with this image's own size.
        /// </summary>
        public IResult<BitmapSource> GetImage(Size size) => BlankImage.Result(_resultFactory, BlankImage.Create(size));

        public IResult<BitmapSource> GetImage(ColorContext colorContext, string colorProfile) => GetImage();

        public IResult<BitmapSource> GetThumbnail() => GetImage();

        public MiplImageData GetImageData() => new MiplImageData(_resultFactory, _size);

        public ExifDataWrapper GetExifData() => null;

        public List<byte> GetCompressedData() => _compressedData;

        public TemperatureTintData GetTemperatureTintForImage() => null;

        public TemperatureTintData GetTemperatureTintForImagePoint(System.Drawing.Point pixelPosition) => null;

        public TemperatureTintData GetTemperatureTintForImagePixel(PixelRGBFloat pixel) => null;

        public float GetImageSpecificDefaultParameter(string effectName, string parameterName) => 0;

        public void Dispose()
        {
        }
    }
}
