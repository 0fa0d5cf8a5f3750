// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: reads EXIF data.
// No file is read: every value is unknown (0, empty size, unset fields).
using System.Drawing;

namespace MiplWrapper
{
    public class MiplExifReader : IMiplExifReader
    {
        public int GetColorDepth(string fileName) => 0;

        public Size GetImageSize(string fileName) => Size.Empty;

        public BatchExifData ReadBatchExif(string fileName) => new BatchExifData();

        public ExifDataWrapper ReadMetadata(string path) => new ExifDataWrapper();
    }
}
