using System.Runtime.InteropServices;

namespace Common.Native.Helpers.Types
{
    /// <summary>
    /// Contains information about the placement of a window on the screen.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        public int length;

        public int flags;

        public int showCmd;

        public POINT minPosition;

        public POINT maxPosition;

        public RECT normalPosition;
    }
}
