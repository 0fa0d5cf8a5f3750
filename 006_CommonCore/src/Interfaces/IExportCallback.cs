/*
 * Receives the image path when an export starts and when it finishes.
 */
namespace Common.Core.Interfaces
{
    public interface IExportCallback
    {
        void OnExportStarted(string exportingImagePath);
        void OnExportFinished(string exportedImagePath);
    }
}
