namespace Common.Native.Helpers
{
    /// <summary>
    /// The device (volume) notification listener the library injection model registers as a singleton.
    /// Nothing in the program resolves it or reads a notification from it, so it holds no members; the
    /// broadcast structures it would read stand in Types.DeviceNotifiсations.
    /// </summary>
    public class DeviceNotificationListener
    {
    }
}
