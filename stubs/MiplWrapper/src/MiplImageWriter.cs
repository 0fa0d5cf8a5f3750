// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: writes images to files.
// No encoder is part of this build: nothing is written and each call says so.
using System.Collections.Generic;

namespace MiplWrapper
{
    public class MiplImageWriter : IImageWriter
    {
        private readonly IResultFactory _resultFactory;

        public MiplImageWriter(IResultFactory resultFactory)
        {
            _resultFactory = resultFactory;
        }

        public IResult<bool> WriteImageToFile(IMiplImage image, MiplExportParameters parameters)
        {
            return BlankImage.Result(_resultFactory, false);
        }

        public IResult<bool> WriteImageToFile(List<IMiplImage> layers, MiplExportParameters parameters)
        {
            return BlankImage.Result(_resultFactory, false);
        }
    }
}
