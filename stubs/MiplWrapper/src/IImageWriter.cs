// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: writes images to files.
using System.Collections.Generic;

namespace MiplWrapper
{
    public interface IImageWriter
    {
        IResult<bool> WriteImageToFile(IMiplImage image, MiplExportParameters parameters);
        IResult<bool> WriteImageToFile(List<IMiplImage> layers, MiplExportParameters parameters);
    }
}
