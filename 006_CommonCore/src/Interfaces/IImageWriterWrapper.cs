/*
 * Declares writing a file from either one IMiplImage or a list of layer images, both with
 * MiplExportParameters and returning a bool.
 */
using MiplWrapper;
using System.Collections.Generic;

namespace Common.Core.Interfaces
{
    public interface IImageWriterWrapper
    {
        bool WriteImageToFile(IMiplImage image, MiplExportParameters parameters);

        bool WriteImageToFile(List<IMiplImage> layers, MiplExportParameters parameters);
    }
}
