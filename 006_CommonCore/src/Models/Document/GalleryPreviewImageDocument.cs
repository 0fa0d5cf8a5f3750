/*
 * A preview document that disposes its own layers before the base cleanup runs.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Threading;

namespace Common.Core.Models.Document
{
    public class GalleryPreviewImageDocument : PreviewImageDocument
    {
        public GalleryPreviewImageDocument(IMiplImage image, IProcessingManager processingManager, ICacheManager cacheManager, IImageStorage imageStorage,
                                           string guid, CancellationToken cancellationToken)
            : base(image, processingManager, cacheManager, imageStorage, guid, cancellationToken)
        {
        }

        public override void CleanDocument()
        {
            // Null layers are skipped. Because the list is set to null afterwards, a second call
            // goes straight to the base cleanup.
            if (Layers != null)
            {
                foreach (var layer in Layers)
                {
                    layer?.Dispose();
                }

                Layers?.Clear();
                Layers = null;
            }

            base.CleanDocument();
        }
    }
}
