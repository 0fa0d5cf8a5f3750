using Prism.Events;

namespace Sydalin.DAM.Core.DAMEvents
{
    /// <summary>
    /// The catalog is open and the gallery may load its images.
    /// </summary>
    public class ReadyForImagesLoading : PubSubEvent
    {
    }
}
