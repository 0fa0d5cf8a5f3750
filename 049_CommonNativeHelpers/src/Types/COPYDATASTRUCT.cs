using System;
using System.Runtime.InteropServices;

namespace Common.Native.Helpers.Types
{
    /// <summary>
    /// Contains data to be passed to another application by the WM_COPYDATA message.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;

        public int cbData;

        public IntPtr lpData;
    }
}
