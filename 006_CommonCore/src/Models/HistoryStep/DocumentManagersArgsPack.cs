/*
 * Bundles a document's cache, layers, image storage, number generator, flip-rotate, crop and brush
 * services into one object. Each property is publicly readable but settable only inside this
 * assembly, so the pack is filled where it is built.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Managers;
using Common.Core.Services;

namespace Common.Core.Models.HistoryStep
{
    public class DocumentManagersArgsPack : IDocumentManagersArgsPack
    {
        public ICacheManager CacheManager { get; internal set; }
        public ILayersManager LayersManager { get; internal set; }
        public IImageStorage ImageStorage { get; internal set; }
        public INumberGeneratorService NumberGeneratorService { get; internal set; }
        public FlipRotateImageManager FlipRotateImageManager { get; internal set; }
        public CropManager CropManager { get; internal set; }
        public IBrushService IBrushService { get; internal set; }
    }
}
