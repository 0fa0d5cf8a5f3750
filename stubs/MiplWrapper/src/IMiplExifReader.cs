// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: reads EXIF data.
using System.Drawing;

namespace MiplWrapper
{
    public interface IMiplExifReader
    {
        int GetColorDepth(string fileName);

        Size GetImageSize(string fileName);

        BatchExifData ReadBatchExif(string fileName);

        ExifDataWrapper ReadMetadata(string path);
    }
}
