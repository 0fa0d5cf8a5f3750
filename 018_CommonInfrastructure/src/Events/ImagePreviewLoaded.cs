/*
 * Prism event whose payload is an ImagePreviewLoadedArgs bundling identifier, image and token.
 */
using Common.Infrastructure.Events.EventArgs;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class ImagePreviewLoaded : PubSubEvent<ImagePreviewLoadedArgs>
    {
    }
}
