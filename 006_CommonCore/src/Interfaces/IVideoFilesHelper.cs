using System;
using System.Threading.Tasks;
using Common.Infrastructure.Images;
using Common.ImageProcessing.Primitives;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Video files helper interface.
    /// </summary>
    public interface IVideoFilesHelper
    {
        /// <summary>
        /// Method for getting preview from file.
        /// </summary>
        /// <param name="fileName">File name with full path.</param>
        /// <returns>Preview image.</returns>
        IPreviewImage GetPreview(string fileName);

        /// <summary>
        /// Video file dimensions.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <returns>Dimensions (width, height)</returns>
        IntSize GetVideoSize(string fileName);

        /// <summary>
        /// Method for getting video file duration.
        /// </summary>
        /// <param name="fileName">File name with full path.</param>
        /// <returns>TimeSpan object.</returns>
        TimeSpan GetVideoDuration(string fileName);

        /// <summary>
        /// Method for handling video playback errors.
        /// </summary>
        /// <param name="videoFilePath">File path.</param>
        void HandleVideoPlaybackError(string videoFilePath);

        /// <summary>
        /// Method for handling missing video codecs.
        /// </summary>
        /// <param name="videoFilePath">File path.</param>
        /// <returns>True - if codec was successfully installed.</returns>
        Task<bool> HandleMissingVideoCodecAsync(string videoFilePath);

        /// <summary>
        /// Method for getting video file rotation angle.
        /// </summary>
        /// <param name="videoFilePath">File path.</param>
        /// <returns>Rotation angle.</returns>
        int GetRotateAngle(string videoFilePath);
    }
}
