// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: copies metadata between files.
// The metadata tool is not part of this build: nothing is copied and each call says so.
namespace MiplWrapper
{
    public class ExifToolWrapper
    {
        public bool CopyExifData(string sourcePath, string destinationPath, bool overwrite)
        {
            return false;
        }

        public bool CopyExifDataFromFile(string sourcePath, string destinationPath)
        {
            return false;
        }

        public bool CopyMetadata(string sourcePath, string destinationPath, ExportMetadataParameters parameters)
        {
            return false;
        }
    }
}
