using System.Runtime.InteropServices;

namespace Common.Native.Helpers.Types
{
    /// <summary>
    /// The POINT structure defines the x- and y-coordinates of a point.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;

        public int y;
    }
}
