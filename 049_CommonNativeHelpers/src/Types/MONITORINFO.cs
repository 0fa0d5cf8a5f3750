using System.Runtime.InteropServices;

namespace Common.Native.Helpers.Types
{
    /// <summary>
    /// Contains information about a display monitor, filled in by GetMonitorInfo.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class MONITORINFO
    {
        public int cbSize = Marshal.SizeOf<MONITORINFO>();

        public RECT rcMonitor;

        public RECT rcWork;

        public int dwFlags;
    }
}
