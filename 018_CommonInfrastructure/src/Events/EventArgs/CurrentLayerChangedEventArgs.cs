namespace Common.Infrastructure.Events.EventArgs
{
    /// <summary>
    /// Has no members, so it tells subscribers nothing about which layer.
    /// </summary>
    public class CurrentLayerChangedEventArgs
    {
    }
}
