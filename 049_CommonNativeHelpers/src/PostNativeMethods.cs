using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Common.Native.Helpers.Types;

namespace Common.Native.Helpers
{
    /// <summary>
    /// Messages another instance of the application posts or sends to the main window.
    /// </summary>
    public static class PostNativeMethods
    {
        /// <summary>
        /// The same registered message id the second instance broadcasts to activate the running one.
        /// </summary>
        public static readonly int ActivateWindowMessage = Win32Helper.RegisterWindowMessage("Activate_DAM_Window_Message");

        /// <summary>
        /// Reads the arguments of a WM_COPYDATA message: lParam points to a COPYDATASTRUCT whose data
        /// is a Unicode string with the arguments separated by null characters.
        /// </summary>
        public static IReadOnlyCollection<string> GetDataMessage(IntPtr lParam)
        {
            var data = Marshal.PtrToStructure<COPYDATASTRUCT>(lParam);
            if (data.lpData == IntPtr.Zero || data.cbData <= 0)
            {
                return Array.Empty<string>();
            }

            var text = Marshal.PtrToStringUni(data.lpData, data.cbData / sizeof(char));
            return text.Split('\0', StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
