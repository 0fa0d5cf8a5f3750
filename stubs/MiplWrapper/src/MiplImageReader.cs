// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: opens images.
// No file is decoded: an existing file gives an image of the size asked for.
using System.Drawing;
using System.IO;

namespace MiplWrapper
{
    public class MiplImageReader : IImageReader
    {
        private readonly IResultFactory _resultFactory;

        public MiplImageReader(IResultFactory resultFactory)
        {
            _resultFactory = resultFactory;
        }

        public IResult<MiplImageLoadResult> OpenImage(string fileName, ImageOpenFlagWrapper flag, long id)
        {
            return OpenImage(fileName, Size.Empty, flag, id, string.Empty);
        }

        public IResult<MiplImageLoadResult> OpenImage(string fileName, Size requestedSize, ImageOpenFlagWrapper flag, long id, string imageGuid)
        {
            var loadResult = File.Exists(fileName)
                ? new MiplImageLoadResult { LoadResult = MiplReaderErrorCode.IR_OK, Image = new MiplImage(_resultFactory, requestedSize) }
                : new MiplImageLoadResult { LoadResult = MiplReaderErrorCode.IR_FILE_NOT_EXIST };
            return BlankImage.Result(_resultFactory, loadResult);
        }

        public void CancelLoad(long id)
        {
        }

        public void CancelAllTasks()
        {
        }
    }
}
