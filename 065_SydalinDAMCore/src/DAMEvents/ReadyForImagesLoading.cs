using Prism.Events;

namespace Sydalin.DAM.Core.DAMEvents
{
    /// <summary>
    /// The catalog is open, or its images, folders, collections or current node have changed, and
    /// the gallery may load its images.
    /// </summary>
    public class ReadyForImagesLoading : PubSubEvent
    {
    }
}
