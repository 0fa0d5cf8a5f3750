/*
 * Immutable holder pairing an image's guid and file path with its preview render arguments, all
 * fixed at construction.
 */
using Common.Infrastructure.ImageProcessing.Composer;

namespace Common.Core.DataModels
{
    public class LoadingImageState
    {
        public string ImageGuid { get; }
        public string FilePath { get; }
        public RenderImageArgs Preview { get; }

        /// <summary>
        /// Arguments are stored exactly as given, with no null or format checks.
        /// </summary>
        public LoadingImageState(string imageGuid, string filePath, RenderImageArgs preview)
        {
            ImageGuid = imageGuid;
            FilePath = filePath;
            Preview = preview;
        }
    }
}
