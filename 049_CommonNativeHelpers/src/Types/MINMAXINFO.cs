namespace Common.Native.Helpers.Types
{
    /// <summary>
    /// The MINMAXINFO structure contains information about a 
    /// window's maximized size and position and its minimum and maximum tracking size.
    /// lParam of WM_GETMINMAXINFO message points to this structure.
    /// </summary>
    public struct MINMAXINFO
    {
        /// <summary>
        /// reserved; do not use.
        /// </summary>
        public POINT ptReserved;

        /// <summary>
        /// The maximized width (x member) and the maximized height (y member) of the window.
        /// For top-level windows, this value is based on the width of the primary monitor.
        /// </summary>
        public POINT ptMaxSize;

        /// <summary>
        /// The position of the left side of the maximized window (x member) and the position of the top of the maximized window (y member).
        /// For top-level windows, this value is based on the position of the primary monitor.
        /// </summary>
        public POINT ptMaxPosition;

        /// <summary>
        /// The minimum tracking width (x member) and the minimum tracking height (y member) of the window.
        /// </summary>
        public POINT ptMinTrackSize;

        /// <summary>
        /// The maximum tracking width (x member) and the maximum tracking height (y member) of the window.
        /// This value is based on the size of the virtual screen.
        /// </summary>
        public POINT ptMaxTrackSize;
    }
}
