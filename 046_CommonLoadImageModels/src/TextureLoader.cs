/*
 * Loads an image file for use as a texture or a new image layer, showing a blocking progress
 * indicator while it loads. Each public overload publishes ShowProgress with a translated message,
 * calls the private static loader with an empty size and open flags built from the raw-develop
 * choice, then publishes HideProgress and returns the result. The private loader hands back the
 * image only when the reader reports IR_OK; otherwise it returns null.
 */
using System;
using System.Drawing;
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Infrastructure.DataModels;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using MiplWrapper;

namespace Common.LoadImage.Models
{
    public class TextureLoader : ITextureLoader
    {
        public IMiplImage LoadImage(
            IImageReaderWrapper imageReader, 
            string pathToFile, 
            bool isRawDevelopApply, 
            bool isAddImageLayer, 
            CancellationToken token)
        {
            // The layer flag only picks the progress text; the load itself is the same either way.
            string infoText = isAddImageLayer
                ? "Adding New Image Layer...".Translate()
                : "Adding Texture...".Translate();
            EventContainer.EventInstance.EventAggregator
                .GetEvent<ShowProgress>()
                .Publish(new BlockingProgressInfo(infoText));
            // Only the raw-develop choice varies in the open flags; the other two arguments are
            // fixed false.
            var image = LoadImage(
                imageReader, 
                pathToFile, 
                Size.Empty, 
                ImageLoader.CreateImageOpenFlags(isRawDevelopApply, false, false), 
                token);
            // Load failures and exceptions from the reader come back as null rather than being
            // thrown, so the indicator is still hidden after a failed load.
            EventContainer.EventInstance.EventAggregator
                .GetEvent<HideProgress>()
                .Publish();
            return image;
        }

        /// <summary>
        /// Behaves like the other overload called with isAddImageLayer false.
        /// </summary>
        public IMiplImage LoadImage(IImageReaderWrapper imageReader, string pathToFile, bool isRawDevelopApply, CancellationToken token)
        {
            string infoText = "Adding Texture...".Translate();
            EventContainer.EventInstance.EventAggregator
                .GetEvent<ShowProgress>()
                .Publish(new BlockingProgressInfo(infoText));
            var image = LoadImage(imageReader, pathToFile, Size.Empty, ImageLoader.CreateImageOpenFlags(isRawDevelopApply, false, false), token);
            EventContainer.EventInstance.EventAggregator
                .GetEvent<HideProgress>()
                .Publish();
            return image;
        }

        private static IMiplImage LoadImage
            (IImageReaderWrapper imageReader, string pathToFile, Size size, ImageOpenFlagWrapper imageOpenFlag, CancellationToken token)
        {
            try
            {
                var imageInfo = imageReader.OpenImage(pathToFile, size, imageOpenFlag, token, -1).GetData();
                // Any result code other than IR_OK yields null, so callers must check for null.
                return imageInfo.LoadResult == MiplReaderErrorCode.IR_OK ? imageInfo.Image : null;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed.
                Log.Warning(ex);
                return null;
            }
        }
    }
}
