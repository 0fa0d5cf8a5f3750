/*
 * Attaches to a WPF window with custom chrome and drives it through Win32. Once the source is
 * initialized, it takes the handle and hooks a message procedure that routes size, show, min-max,
 * copy-data, colorization and activation messages to handlers. Maximizing pads the window by its
 * overhang past the work area, and restoring undoes that. Min-max handling fits the maximized
 * window to the monitor work area, tracks resolution and color profile, and leaves room for an
 * auto-hidden taskbar. Placement is saved to and restored from settings, and monitor, argument and
 * accent-color changes are raised as events.
 */
using Common.Native.Helpers.Types;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shell;
using Microsoft.Win32;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Factories;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.ImageProcessing.Primitives;
using Common.Native.Enums;
using Common.Native.Helpers;
using Common.Native.Helpers.Enums;
using Common.Native.Models;
using Common.Settings;
using static Common.UI.Events.SystemEvents;

namespace Common.UI.Helpers;

public class WindowBaseHelper : IWindowHelper
{
    private const int DwmwaCloak = 13;
    private const int DwmwaUseImmersiveDarkMode = 20;
    private const int WM_SHOWWINDOW = 0x0018;

    /// <summary>
    /// Screen whose color profile was last applied; it lets SetMonitorColorProfile skip repeated
    /// work while the window stays on one screen.
    /// </summary>
    private Screen _currentScreen;
    /// <summary>
    /// Set by a maximized WM_SIZE and cleared by a restored one; minimizing leaves it alone, so it
    /// still shows whether the window was maximized before being minimized.
    /// </summary>
    private bool _isMaximizedBeforeMinimized;
    private IntPtr _hWnd;
    /// <summary>
    /// Resize border captured at source initialization, before maximizing zeroes it, so
    /// RemoveWindowMargins can put it back.
    /// </summary>
    private Thickness _resizeWindowThickness;
    /// <summary>
    /// Last DWM colorization value; equal values are not raised again, and because it starts at 0 a
    /// first value of 0 is never raised.
    /// </summary>
    private ulong _lastDwmAccentColor;
    private nint _lastMaximizedMonitor = IntPtr.Zero;


    protected Window Window { get; private set; }

    public event Action<IMonitorSettings> MonitorSettingsChanged;

    public event Action<IReadOnlyCollection<string>> ArgumentsReceived;

    public event EventHandler<Color> SystemAccentColorChanged;

    /// <summary>
    /// Must be called before the window's source is initialized, because the handle and hook are
    /// only set in OnSourceInitialized; until then _hWnd is zero.
    /// </summary>
    public void SetWindow(Window window)
    {
        Window = window;
        window.SourceInitialized += OnSourceInitialized;
        Window.DpiChanged += WindowDpiChanged;
        SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;

        CalculateDpi();
    }

    private void OnSourceInitialized(object sender, EventArgs e)
    {
        // Order matters: later calls need the handle, and the resize border is read before any
        // maximize can zero it.
        _hWnd = new WindowInteropHelper(Window).Handle;
        var source = HwndSource.FromHwnd(_hWnd);
        source?.AddHook(WindowProc);
        _resizeWindowThickness = GetWindowChrome()?.ResizeBorderThickness ?? default;
        SetLivePreviewClip(new Thickness(6));
        SetWindowDarkmode();
        SetWindowNonClientEdges(NonClientFrameEdges.Right | NonClientFrameEdges.Bottom);
    }

    public void SetWindowCloaked(bool isCloaked)
    {
        try
        {
            var value = isCloaked ? 1 : 0;
            Win32Helper.DwmSetWindowAttribute(_hWnd, DwmwaCloak, ref value, sizeof(int));
        }
        catch (Exception e)
        {
            Log.Warning("Failed to set cloaked attribute", e);
        }
    }

    private void SetWindowDarkmode()
    {
        try
        {
            var value = 1;
            Win32Helper.DwmSetWindowAttribute(_hWnd, DwmwaUseImmersiveDarkMode, ref value, sizeof(int));
        }
        catch (Exception e)
        {
            Log.Warning("Failed to set dark mode", e);
        }
    }

    private void SetWindowNonClientEdges(NonClientFrameEdges edges)
    {
        // This property is only supported since Windows 11.
        // Otherwise, the SHAppBarMessage function has an issue and does not work correctly.
        if (Environment.OSVersion.Version.Build >= 22000)
        {
            var wc = GetWindowChrome();
            if (wc != null)
            {
                wc.NonClientFrameEdges = edges;
            }
        }
    }

    private void SetWindowResizeBorderThickness(Thickness thickness)
    {
        var wc = GetWindowChrome();
        if (wc != null)
        {
            wc.ResizeBorderThickness = thickness;
        }
    }

    private WindowChrome GetWindowChrome()
    {
        var wc = WindowChrome.GetWindowChrome(Window);
        // If the property is frozen, we need to recreate it.
        if (wc != null && wc.IsFrozen)
        {
            WindowChrome.SetWindowChrome(Window, wc = (WindowChrome)wc.Clone());
        }
        return wc;
    }

    private void SetLivePreviewClip(Thickness clip)
    {
        // The RECT lives in unmanaged memory for the taskbar call and is freed in finally even
        // when the COM call fails.
        var clipPtr = Marshal.AllocHGlobal(RECT.StructSize);
        try
        {
            var taskbarList = (ITaskbarList)(new TaskbarListImpl());
            DpiScale dpi = VisualTreeHelper.GetDpi(Window);
            Win32Helper.GetClientRect(_hWnd, out var rect);
            // The clip is in DIPs and is scaled to device pixels: at 150%, a 6 DIP clip on a
            // 1000-pixel-wide client area gives left 9 and right 991.
            Marshal.StructureToPtr(new RECT
            {
                left = (int)(clip.Left * dpi.DpiScaleX),
                top = (int)(clip.Top * dpi.DpiScaleY),
                right = (int)(rect.Width - clip.Right * dpi.DpiScaleX),
                bottom = (int)(rect.Height - clip.Bottom * dpi.DpiScaleY)
            }, clipPtr, false);
            taskbarList.SetThumbnailClip(_hWnd, clipPtr);
        }
        catch (Exception e)
        {
            Log.Error(e);
        }
        finally
        {
            Marshal.FreeHGlobal(clipPtr);
        }
    }

    public void SetPlacement()
    {
        try
        {
            var placement = CommonSettings.Instance.WindowPlacementXmlBase64.Base64ToUtf8().FromXmlString<WINDOWPLACEMENT>();

            // A zero normal-position width means no usable saved placement, so the window is
            // maximized on its current monitor instead.
            if (placement.normalPosition.Width == 0)
            {
                SetWindowSizeToMax();
                return;
            }

            // length must hold the structure size for SetWindowPlacement, and a minimized show
            // command (2) becomes normal (1) so the window never opens minimized.
            placement.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
            placement.flags = 0;
            placement.showCmd = placement.showCmd == 2 ? 1 : placement.showCmd;
            Win32Helper.SetWindowPlacement(_hWnd, ref placement);
        }
        catch (Exception e)
        {
            Log.Warning(e);
        }
    }

    public void GetPlacement()
    {
        WINDOWPLACEMENT placement = default;
        try
        {
            Win32Helper.GetWindowPlacement(_hWnd, out placement);
            CommonSettings.Instance.WindowPlacementXmlBase64 = placement.ToXmlString().Utf8ToBase64();
        }
        catch (Exception e)
        {
            Log.Warning(e);
        }
    }

    public void ActivateMainWindow()
    {
        if (Window != null)
        {
            try
            {
                ActivateWindow();
                var hWnd = new WindowInteropHelper(Window).Handle;
                Win32Helper.SetForegroundWindow(hWnd);
                // Toggling Topmost on and off lifts the window above others without leaving it
                // always on top.
                Window.Topmost = true;
                Window.Topmost = false;
            }
            catch (Exception e)
            {
                Log.Error($"Error on activating main window. Error: {e}");
            }
        }
    }

    public IntPtr WindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        HandleWindowsMessage(hWnd, msg, wParam, lParam, ref handled);

        // Always returns zero; whether WPF keeps processing the message depends on the handled
        // flag, which is set only for WM_GETMINMAXINFO and the custom activate message.
        return IntPtr.Zero;
    }
    protected virtual void HandleWindowsMessage(nint hWnd, int msg, nint wParam, nint lParam, ref bool handled)
    {
        switch (msg)
        {
            case Win32Helper.WM_SIZE: //5
                var type = (WmSizeType)(int)wParam;
                switch (type)
                {
                    case WmSizeType.SIZE_RESTORED:
                        // RemoveWindowMargins reads the maximized flag, so it must run before the
                        // flag is cleared.
                        RemoveWindowMargins();
                        _isMaximizedBeforeMinimized = false;
                        break;
                    case WmSizeType.SIZE_MAXIMIZED:
                        SetWindowMargins();
                        _isMaximizedBeforeMinimized = true;
                        // Remembers the monitor so that restoring from minimized maximizes on the
                        // same one.
                        _lastMaximizedMonitor = Win32Helper.MonitorFromWindow(hWnd, Win32Helper.MONITOR_DEFAULTTONEAREST);
                        break;
                }

                break;
            case WM_SHOWWINDOW: //24
                InitMonitorInfo(hWnd);
                break;
            case Win32Helper.WM_GETMINMAXINFO: //36
                // Marked handled because the method has already rewritten the min-max data the
                // system passed in.
                WmGetMinMaxInfo(hWnd, lParam);
                handled = true;
                break;
            case Win32Helper.WM_COPYDATA: //74
                var args = PostNativeMethods.GetDataMessage(lParam);
                ArgumentsReceived?.Invoke(args);
                break;
            case Win32Helper.WM_DWMCOLORIZATIONCOLORCHANGED:
                OnDwmColorizationMessage((ulong)wParam);
                break;
            default:
                // The custom activate message is matched here rather than in a case label; it
                // restores, shows and activates the window.
                if (msg == PostNativeMethods.ActivateWindowMessage)
                {
                    ActivateWindow();
                    handled = true;
                }
                break;
        }
    }

    private void ActivateWindow()
    {
        if (Window != null)
        {
            if (Window.WindowState == WindowState.Minimized)
            {
                Window.WindowState = WindowState.Normal;
            }

            Window.Show();
            Window.Activate();
        }
    }

    private void SetWindowMargins()
    {
        Win32Helper.GetWindowRect(_hWnd, out var rc);
        var currentMonitorWorkingArea = GetCurrentMonitorWorkingArea(_hWnd);
        // Margins are how far the window overhangs the work area on each side: a window at left -8
        // on a work area starting at 0 gives 8 pixels, which is 6.4 DIPs of padding at 125%.
        var margins = new RECT(
            currentMonitorWorkingArea.left - rc.left,
            currentMonitorWorkingArea.top - rc.top,
            rc.right - currentMonitorWorkingArea.right,
            rc.bottom - currentMonitorWorkingArea.bottom);
        DpiScale dpi = VisualTreeHelper.GetDpi(Window);
        Window.Padding = new Thickness(margins.left / dpi.DpiScaleX, margins.top / dpi.DpiScaleY, margins.right / dpi.DpiScaleX, margins.bottom / dpi.DpiScaleY);
        if (Window.Padding.Left == 0 && Window.Padding.Top == 0)
        {
            SetWindowNonClientEdges(NonClientFrameEdges.None);
        }
        // A maximized window gets no resize border, and its thumbnail preview is clipped to the
        // padded content.
        SetWindowResizeBorderThickness(new Thickness(0));
        SetLivePreviewClip(Window.Padding);
    }

    private void RemoveWindowMargins()
    {
        // Padding, edges and resize border are restored only if the window had been maximized,
        // while the preview clip is reset to zero either way.
        if (_isMaximizedBeforeMinimized)
        {
            if (!Window.Padding.Equals(default(Thickness)))
            {
                Window.Padding = default;
            }
            SetWindowNonClientEdges(NonClientFrameEdges.Right | NonClientFrameEdges.Bottom);
            SetWindowResizeBorderThickness(_resizeWindowThickness);
        }
        SetLivePreviewClip(new Thickness(0));
    }

    private void WindowDpiChanged(object sender, System.Windows.DpiChangedEventArgs e)
    {
        CalculateDpi();
    }

    private void CalculateDpi()
    {
        // Only the horizontal pixels per inch are stored, and WmGetMinMaxInfo uses that value for
        // both axes.
        MonitorInfo.Dpi = VisualTreeHelper.GetDpi(Window).PixelsPerInchX;
    }

    private void SetMonitorColorProfile(nint hWnd)
    {
        var currentScreen = Screen.FromHandle(hWnd);
        // Runs on every WM_GETMINMAXINFO, so the same-screen check keeps the renderer and events
        // from being updated repeatedly.
        if (currentScreen.Equals(_currentScreen))
        {
            return;
        }

        // Falls back to the default profile; the renderer always gets the profile, but the event
        // is published only when MonitorInfo reports a change.
        var colorProfile = MonitorColorProfileHelper.GetMonitorColorProfile(currentScreen.DeviceName) ?? MonitorInfo.DefaultColorProfile;
        MiplWrapper.MiplGLRenderer.SetColorProfile(colorProfile);

        var changed = MonitorInfo.SetColorProfile(colorProfile);
        if (changed)
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<MonitorColorProfileChanged>().Publish(new(MonitorInfo.ColorProfile, MonitorInfo.ColorContext));
        }

        // The screen is recorded before raising settings, because RaiseMonitorSettingsChanged
        // reads its device name.
        _currentScreen = currentScreen;
        RaiseMonitorSettingsChanged();
    }

    public bool IsAcceptableDeviceProfile()
    {
        var srgbProfilePath = MonitorColorProfileHelper.GetSrgbProfilePath();

        var isAccept = true;

        // An empty sRGB profile path counts as acceptable; only the two listed file names are
        // rejected.
        if (!string.IsNullOrEmpty(srgbProfilePath))
        {
            var deviceName = Path.GetFileName(srgbProfilePath);
            if (deviceName == "wsRGB.cdmp" || deviceName == "wscRGB.cdmp")
            {
                isAccept = false;
            }
        }

        return isAccept;
    }

    private void OnDisplaySettingsChanged(object sender, EventArgs e)
    {
        RaiseMonitorSettingsChanged();
    }

    private void RaiseMonitorSettingsChanged()
    {
        // Nothing is raised until a screen has been recorded.
        var deviceName = _currentScreen?.DeviceName;
        if (deviceName != null)
        {
            var monitorSettings = MonitorSettingsHelper.CreateMonitorSettings(deviceName);
            MonitorSettingsChanged?.Invoke(monitorSettings);
        }
    }

    private void InitMonitorInfo(IntPtr hWnd)
    {
        var maxWidth = 0;
        var maxHeight = 0;

        // The largest width and largest height are taken separately, so monitors of 1920 x 1200
        // and 2560 x 1080 give 2560 x 1200.
        foreach (var mi in Win32Helper.GetMonitors())
        {
            if (mi.rcMonitor.Height > maxHeight)
            {
                maxHeight = mi.rcMonitor.Height;
            }

            if (mi.rcMonitor.Width > maxWidth)
            {
                maxWidth = mi.rcMonitor.Width;
            }
        }

        MonitorInfo.MaxSize = new IntSize(maxWidth, maxHeight);

        InitCurrentResolution(GetCurrentMonitorRect(hWnd));
        SetMonitorColorProfile(hWnd);
    }

    private static RECT GetCurrentMonitorRect(IntPtr hWnd)
    {
        return GetCurrentMonitorInfo(hWnd).rcMonitor;
    }

    private static RECT GetCurrentMonitorWorkingArea(IntPtr hWnd)
    {
        return GetCurrentMonitorInfo(hWnd).rcWork;
    }

    /// <summary>
    /// Returns null when no monitor is found; otherwise GetMonitorInfo fills in the MONITORINFO
    /// object.
    /// </summary>
    public static MONITORINFO GetCurrentMonitorInfo(IntPtr hWnd)
    {
        var monitor = Win32Helper.MonitorFromWindow(hWnd, Win32Helper.MONITOR_DEFAULTTONEAREST);
        if (monitor.Equals(IntPtr.Zero))
        {
            return null;
        }

        var monitorInfo = new MONITORINFO();
        Win32Helper.GetMonitorInfo(monitor, monitorInfo);

        return monitorInfo;
    }

    private static void InitCurrentResolution(RECT rcMonitor)
    {
        if (rcMonitor.IsEmpty)
        {
            return;
        }

        MonitorInfo.CurrentResolution = new IntSize(rcMonitor.Width, rcMonitor.Height);
    }

    private void WmGetMinMaxInfo(IntPtr hWnd, IntPtr lParam)
    {
        SetMonitorColorProfile(hWnd);

        var xDpi = MonitorInfo.Dpi;
        var yDpi = MonitorInfo.Dpi;

        //https://msdn.microsoft.com/en-us/library/windows/desktop/ms632605(v=vs.85).aspx
        var mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

        // lParam points at the system's MINMAXINFO, which is copied out, adjusted and written back
        // at the end; the system's maximum size seeds MonitorInfo.MaxSize if none is known yet.
        if (MonitorInfo.MaxSize == IntSize.Empty)
        {
            MonitorInfo.MaxSize = new IntSize(mmi.ptMaxSize.x, mmi.ptMaxSize.y);
        }

        // While the maximized flag is set, the remembered monitor is used, so a window restored
        // from minimized maximizes there again.
        var monitor = _isMaximizedBeforeMinimized
            ? _lastMaximizedMonitor
            : Win32Helper.MonitorFromWindow(hWnd, Win32Helper.MONITOR_DEFAULTTONEAREST);

        if (!monitor.Equals(IntPtr.Zero))
        {
            var monitorInfo = new MONITORINFO();
            Win32Helper.GetMonitorInfo(monitor, monitorInfo);
            var pwa = monitorInfo.rcWork; //Primary Working Area
            var mpr = monitorInfo.rcMonitor; //Primary Monitor Area
            InitCurrentResolution(mpr);

            //Set the window max size and position
            mmi.ptMaxPosition.x = Math.Abs(pwa.left - mpr.left);
            mmi.ptMaxPosition.y = Math.Abs(pwa.top - mpr.top);
            // Maximum size is the work area, and the position is its offset from the monitor
            // origin, so a 48-pixel taskbar on the left gives x 48.
            mmi.ptMaxSize.x = Math.Abs(pwa.right - pwa.left);
            mmi.ptMaxSize.y = Math.Abs(pwa.bottom - pwa.top);

            // MinWidth and MinHeight convert from DIPs at 96 dpi to pixels, so 800 at 144 dpi
            // gives 1200; Convert.ToInt16 throws above 32767.
            mmi.ptMinTrackSize.x = Convert.ToInt16(Window.MinWidth * (xDpi / 96));
            mmi.ptMinTrackSize.y = Convert.ToInt16(Window.MinHeight * (yDpi / 96));

            mmi.ptMaxTrackSize.x = mmi.ptMaxSize.x;
            mmi.ptMaxTrackSize.y = mmi.ptMaxSize.y;

            mmi = AdjustWorkingAreaForAutoHide(monitor, mmi);
        }

        Marshal.StructureToPtr(mmi, lParam, true);
    }

    private static MINMAXINFO AdjustWorkingAreaForAutoHide(IntPtr monitorContainingApplication, MINMAXINFO mmi)
    {
        // The taskbar's monitor is found from its window, and adjustments apply only when that is
        // the window's monitor and auto-hide is on.
        var hwnd = Win32Helper.FindWindow("Shell_TrayWnd", null);
        var monitorWithTaskbarOnIt = Win32Helper.MonitorFromWindow(hwnd, Win32Helper.MONITOR_DEFAULTTONEAREST);
        if (!monitorContainingApplication.Equals(monitorWithTaskbarOnIt))
        {
            return mmi;
        }

        var abd = new APPBARDATA
        {
            cbSize = Marshal.SizeOf(default(APPBARDATA)),
            hWnd = hwnd
        };
        Win32Helper.SHAppBarMessage((int)AppBarMessages.GetTaskbarPos, ref abd);
        var uEdge = GetEdge(abd.rc);

        bool autoHide = Convert.ToBoolean(Win32Helper.SHAppBarMessage((int)AppBarMessages.GetState, ref abd));

        if (!autoHide)
        {
            return mmi;
        }
        // One pixel comes off the taskbar's side, and the origin shifts for left and top, leaving
        // a strip the maximized window does not cover.
        switch (uEdge)
        {
            case Win32Helper.FABE_LEFT:
                mmi.ptMaxPosition.x += 1;
                mmi.ptMaxTrackSize.x -= 1;
                mmi.ptMaxSize.x -= 1;
                break;
            case Win32Helper.FABE_RIGHT:
                mmi.ptMaxSize.x -= 1;
                mmi.ptMaxTrackSize.x -= 1;
                break;
            case Win32Helper.FABE_TOP:
                mmi.ptMaxPosition.y += 1;
                mmi.ptMaxTrackSize.y -= 1;
                mmi.ptMaxSize.y -= 1;
                break;
            case Win32Helper.FABE_BOTTOM:
                mmi.ptMaxSize.y -= 1;
                mmi.ptMaxTrackSize.y -= 1;
                break;
            default:
                return mmi;
        }

        return mmi;
    }

    private static int GetEdge(RECT rc)
    {
        int uEdge;
        // The edge is inferred from the taskbar rectangle. With top equal to left, it is left if
        // taller than wide and top if wider. A rectangle (0,1040)-(1920,1080) has top greater than
        // left and counts as bottom; anything else is right.
        if (rc.top == rc.left && rc.bottom > rc.right)
        {
            uEdge = Win32Helper.FABE_LEFT;
        }
        else if (rc.top == rc.left && rc.bottom < rc.right)
        {
            uEdge = Win32Helper.FABE_TOP;
        }
        else if (rc.top > rc.left)
        {
            uEdge = Win32Helper.FABE_BOTTOM;
        }
        else
        {
            uEdge = Win32Helper.FABE_RIGHT;
        }

        return uEdge;
    }

    private void SetWindowSizeToMax()
    {
        var monitor = Win32Helper.MonitorFromWindow(_hWnd, Win32Helper.MONITOR_DEFAULTTONEAREST);
        if (monitor.Equals(IntPtr.Zero))
        {
            return;
        }

        var monitorInfo = new MONITORINFO();
        Win32Helper.GetMonitorInfo(monitor, monitorInfo);

        var area = monitorInfo.rcMonitor;

        // The window is placed a quarter of the spare space in and then maximized, so a 1200-wide
        // window on a 1920-wide monitor gets Left 180.
        Window.Top = (area.bottom - area.top - Window.Height) / 4;
        Window.Left = (area.right - area.left - Window.Width) / 4;
        Window.WindowState = WindowState.Maximized;
    }

    private void OnDwmColorizationMessage(ulong color)
    {
        // Repeated values are ignored, and wParam is read as AARRGGBB, so 0x80FF0000 gives alpha
        // 128 and pure red.
        if (_lastDwmAccentColor != color)
        {
            _lastDwmAccentColor = color;
            try
            {
                var accentColor = Color.FromArgb(
                     (byte)((color >> 24) & 0xff),
                     (byte)((color >> 16) & 0xff),
                    (byte)((color >> 8) & 0xff),
                    (byte)(color & 0xff)
                    );

                SystemAccentColorChanged?.Invoke(Window, accentColor);
            }
            catch (Exception e)
            {
                Log.Error($"Error on system accent color changed. Error: {e}");
            }
        }
    }
}
