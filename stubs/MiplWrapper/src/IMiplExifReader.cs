// Stand-in for the MiplWrapper image engine library, written for this project: reads EXIF data.
namespace MiplWrapper
{
    public interface IMiplExifReader
    {
    }
}
