// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: an engine image.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    public interface IMiplImage : System.IDisposable
    {
        Size GetSize();
        bool GetIsRaw();
        IResult<BitmapSource> GetImage();
        IResult<BitmapSource> GetImage(Size size);
        IResult<BitmapSource> GetImage(ColorContext colorContext, string colorProfile);
        IResult<BitmapSource> GetThumbnail();
        MiplImageData GetImageData();
        ExifDataWrapper GetExifData();
        List<byte> GetCompressedData();
        TemperatureTintData GetTemperatureTintForImage();
        TemperatureTintData GetTemperatureTintForImagePoint(System.Drawing.Point pixelPosition);
        TemperatureTintData GetTemperatureTintForImagePixel(PixelRGBFloat pixel);
        float GetImageSpecificDefaultParameter(string effectName, string parameterName);
    }
}
