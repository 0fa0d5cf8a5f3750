namespace Sydalin.DAM.Core.Mediators
{
    /// <summary>
    /// The event group of catalog image models, registered with the event mediator container.
    /// </summary>
    public class ImageModelEventsGroup
    {
    }
}
