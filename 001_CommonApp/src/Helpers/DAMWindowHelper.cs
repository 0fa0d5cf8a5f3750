/*
 * Hooks window messages so the registered activation message restores a minimized window, shows it
 * and brings it to the front. Other messages go to the base handler.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Common.Native.Helpers;
using Common.UI.Helpers;

namespace Common.App.Helpers
{
    public class DAMWindowHelper : WindowBaseHelper
    {
        protected override void HandleWindowsMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == NativeMethods.ActivateWindowMessage)
            {
                ActivateMainWindow();
                // Marks the message handled so the base hook skips it.
                handled = true;
            }
            else
                base.HandleWindowsMessage(hwnd, msg, wParam, lParam, ref handled);
        }

        private void ActivateMainWindow()
        {
            // Restore the window if it is minimized
            if (Window.WindowState == WindowState.Minimized)
            {
                Window.WindowState = WindowState.Normal;
            }

            Window.Show();
            Window.Activate();
        }
    }
}
