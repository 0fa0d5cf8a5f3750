using System;
using System.Runtime.InteropServices;

namespace Common.Native.Helpers.Types
{
    /// <summary>
    /// An APPBARDATA structure returned by the SHAppBarMessage function, 
    /// contains information an application's Application Desktop Toolbar 
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct APPBARDATA
    {
        /// <summary>
        /// Specifies the size, in bytes, of the structure.
        /// </summary>
        public int cbSize;

        /// <summary>
        /// Handle to the appbar window.
        /// </summary>
        public IntPtr hWnd;

        /// <summary>
        /// Application-defined message identifier.
        /// </summary>
        public int uCallbackMessage;

        /// <summary>
        /// Screen edge. 
        /// </summary>
        public int uEdge;

        /// <summary>
        /// Screen coordinates of the appbar's bounding rectangle.
        /// </summary>
        public RECT rc;

        /// <summary>
        /// Value specific to the message being sent.
        /// </summary>
        public bool lParam;
    }
}
