/*
 * Prism event that publishes an ImageMappingModes value to its subscribers.
 */
using MiplWrapper;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class ImageMappingModeChanged : PubSubEvent<ImageMappingModes>
    {
    }
}
