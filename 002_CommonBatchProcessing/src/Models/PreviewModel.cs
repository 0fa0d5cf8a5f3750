using Common.BatchProcessing.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using System;
using System.Drawing;
using System.Threading.Tasks;
using Unity;

namespace Common.BatchProcessing.Models
{
    /// <inheritdoc/>
    public class PreviewModel
    {
        private readonly IPreviewLoader _previewLoader;
        private readonly IExifLoader _exifLoader;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewModel" /> class.
        /// </summary>
        /// <param name="previewLoader">Preview loader</param>
        /// <param name="exifLoader">Exif loader</param>
        [InjectionConstructor]
        public PreviewModel(IPreviewLoader previewLoader, IExifLoader exifLoader)
        {
            _previewLoader = previewLoader.OrThrowIfNull(nameof(previewLoader));
            _exifLoader = exifLoader.OrThrowIfNull(nameof(exifLoader));
        }

        /// <summary>
        /// Gets preview's bitmap
        /// </summary>
        /// <param name="fileName">File path</param>
        /// <param name="previewWidth">Width of preview</param>
        /// <param name="progress">Progress</param>
        /// <returns>Preview image</returns>
        public Task GetPreviewImageAsync(string fileName, int previewWidth, IProgress<PreviewData> progress)
        {
            var previewLoader = _previewLoader;
            return Task.Factory.StartNew(() =>
            {
                IMiplImage image = null;
                try
                {
                    // The height of -1 is passed together with the fixed width. Any exception
                    // while loading the thumbnail is swallowed, and the preview is then reported
                    // without an image.
                    image = previewLoader.GetThumbnail(fileName, string.Empty, new Size(previewWidth, -1), ImageOpenFlagWrapper.Thumbnail).GetData();
                }
                catch (Exception)
                {
                }

                var img = image != null ? image.GetImage().GetData() : null;
                // Progress is always reported, even on failure. IsRaw is false when no image could
                // be loaded.
                progress.Report(new PreviewData { Image = img, IsRaw = image != null && (image.GetIsRaw()) });
            });
        }

        /// <summary>
        /// Gets original image size
        /// </summary>
        /// <param name="fileName">File path</param>
        /// <returns>Image size</returns>
        public Size GetOriginalSize(string fileName)
        {
            return _exifLoader.GetImageSize(fileName);
        }

        /// <summary>
        /// Reads Exif of image
        /// </summary>
        /// <param name="fileName">File path</param>
        /// <returns>Exif data model</returns>
        public BatchExifData ReadExifData(string fileName)
        {
            BatchExifData data = null;
            try
            {
                // A read failure is logged as a warning and gives null, which callers must handle.
                // For example, BracketModel.Add rejects a shot with no exposure data.
                data = _exifLoader.ReadBatchExif(fileName);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }

            return data;
        }
    }
}
