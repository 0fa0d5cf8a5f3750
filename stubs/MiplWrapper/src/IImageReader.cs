// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: opens images.
using System.Drawing;

namespace MiplWrapper
{
    public interface IImageReader
    {
        IResult<MiplImageLoadResult> OpenImage(string fileName, ImageOpenFlagWrapper flag, long id);
        IResult<MiplImageLoadResult> OpenImage(string fileName, Size requestedSize, ImageOpenFlagWrapper flag, long id, string imageGuid);
        void CancelLoad(long id);
        void CancelAllTasks();
    }
}
