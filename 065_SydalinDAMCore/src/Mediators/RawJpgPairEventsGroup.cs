namespace Sydalin.DAM.Core.Mediators
{
    /// <summary>
    /// The event group of RAW+JPG pairs, registered with the event mediator container.
    /// </summary>
    public class RawJpgPairEventsGroup
    {
    }
}
