/*
 * A Prism event announcing that a monitor's color profile changed, with an args class carrying the
 * new profile path, its ColorContext and the monitor's identity.
 */
using System.Windows.Media;
using Prism.Events;

namespace Common.UI.Events
{
    public static class SystemEvents
    {
        public class MonitorColorProfileChanged : PubSubEvent<MonitorColorProfileChangedEventArgs> { }
    }

    public class MonitorColorProfileChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Starts as a fresh MonitorIdInfo, so subscribers get a non-null value unless someone sets
        /// it to null.
        /// </summary>
        public MonitorIdInfo MonitorIdInfo { get; set; } = new();
        public string ChangedColorProfilePath { get; set; }
        public ColorContext ColorContext { get; set; }

        public MonitorColorProfileChangedEventArgs(string changedColorProfilePath, ColorContext colorContext)
        {
            ChangedColorProfilePath = changedColorProfilePath;
            ColorContext = colorContext;
        }
    }
}
