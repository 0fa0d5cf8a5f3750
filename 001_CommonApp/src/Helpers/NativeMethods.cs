/*
 * Registers a named window message and posts it to HWND_BROADCAST (0xffff), so any top-level
 * window listening for that id is asked to activate.
 */
using Common.Native.Helpers;
using System;

namespace Common.App.Helpers
{
    public static class NativeMethods
    {
        public static void PostActivateWindowMessage()
        {
            Common.Native.Helpers.Win32Helper.PostMessage(new IntPtr(0xffff), ActivateWindowMessage, IntPtr.Zero, IntPtr.Zero);
        }

        public static readonly int ActivateWindowMessage = Common.Native.Helpers.Win32Helper.RegisterWindowMessage("Activate_DAM_Window_Message");
    }
}
