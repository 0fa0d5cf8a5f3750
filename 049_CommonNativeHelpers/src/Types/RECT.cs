using System.Runtime.InteropServices;

namespace Common.Native.Helpers.Types
{
    /// <summary>
    /// The RECT structure defines a rectangle by the coordinates of its upper-left and lower-right corners.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public static readonly int StructSize = Marshal.SizeOf<RECT>();

        public int left;

        public int top;

        public int right;

        public int bottom;

        public RECT(int left, int top, int right, int bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public int Width => right - left;

        public int Height => bottom - top;

        public bool IsEmpty => left >= right || top >= bottom;
    }
}
