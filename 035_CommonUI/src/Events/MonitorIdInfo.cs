namespace Common.UI.Events
{
    /// <summary>
    /// Identifies the monitor a colour profile change belongs to.
    /// </summary>
    public class MonitorIdInfo
    {
    }
}
