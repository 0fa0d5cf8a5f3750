using System;
using System.Runtime.InteropServices;

namespace Common.Native.Helpers.Types
{
    /// <summary>
    /// The shell taskbar list (ITaskbarList3). COM calls go by vtable slot, so every method up to
    /// SetThumbnailClip is declared in its native order.
    /// </summary>
    [ComImport]
    [Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITaskbarList
    {
        void HrInit();

        void AddTab(IntPtr hwnd);

        void DeleteTab(IntPtr hwnd);

        void ActivateTab(IntPtr hwnd);

        void SetActiveAlt(IntPtr hwnd);

        void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fFullscreen);

        void SetProgressValue(IntPtr hwnd, ulong ullCompleted, ulong ullTotal);

        void SetProgressState(IntPtr hwnd, int tbpFlags);

        void RegisterTab(IntPtr hwndTab, IntPtr hwndMDI);

        void UnregisterTab(IntPtr hwndTab);

        void SetTabOrder(IntPtr hwndTab, IntPtr hwndInsertBefore);

        void SetTabActive(IntPtr hwndTab, IntPtr hwndMDI, uint dwReserved);

        void ThumbBarAddButtons(IntPtr hwnd, uint cButtons, IntPtr pButtons);

        void ThumbBarUpdateButtons(IntPtr hwnd, uint cButtons, IntPtr pButtons);

        void ThumbBarSetImageList(IntPtr hwnd, IntPtr himl);

        void SetOverlayIcon(IntPtr hwnd, IntPtr hIcon, [MarshalAs(UnmanagedType.LPWStr)] string pszDescription);

        void SetThumbnailTooltip(IntPtr hwnd, [MarshalAs(UnmanagedType.LPWStr)] string pszTip);

        /// <summary>
        /// prcClip points to a RECT in client coordinates; IntPtr.Zero clears the clip.
        /// </summary>
        void SetThumbnailClip(IntPtr hwnd, IntPtr prcClip);
    }
}
