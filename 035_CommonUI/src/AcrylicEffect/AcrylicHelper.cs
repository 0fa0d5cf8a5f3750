/*
 * Turns a WPF element into its native window handle and pushes a composition accent policy and DWM
 * attributes to it. The public overloads differ only in how they obtain the handle and whether the
 * popup or window flavor is used, and all funnel into one private method. That method picks an
 * accent state from the user's registry settings and the OS version unless one is forced, chooses
 * the accent or fallback color, packs it into the native struct, then sets corner rounding, dark
 * mode and border color. Exceptions are logged as warnings and swallowed, so a failure leaves the
 * element without the effect instead of throwing.
 */
using Common.Infrastructure.Logics.Loggers;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;

namespace Common.UI.AcrylicEffect
{
    internal static class AcrylicHelper
    {
        private const string DwmRegPath = @"SOFTWARE\Microsoft\Windows\DWM";

        private const string PersonalizeRegPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Themes\Personalize";

        [DllImport("user32.dll")]
        private static extern int SetWindowCompositionAttribute(nint hwnd, ref DwmEnums.WindowCompositionAttributeData data);

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(nint hwnd, int dwAttribute, ref int pvAttribute, int cbAttribute);

        /// <summary>
        /// Wraps DwmSetWindowAttribute for int-valued attributes, passing the value by reference
        /// with its 4-byte size.
        /// </summary>
        private static int SetWindowAttribute(nint hwnd, DwmEnums.DwmWindowAttribute attribute, int parameter)
            => DwmSetWindowAttribute(hwnd, (int)attribute, ref parameter, Marshal.SizeOf(typeof(int)));

        /// <summary>
        /// True only when the Personalize key exists and holds an int EnableTransparency of 0; a
        /// missing key or value counts as transparency enabled.
        /// </summary>
        private static bool IsTransparancyDisabled
            => Registry.CurrentUser.OpenSubKey(PersonalizeRegPath)?.GetValue("EnableTransparency") is int value &&
               value == 0;

        /// <summary>
        /// The opposite default: a missing key, a missing value or a non-int all count as enabled,
        /// and only an int 0 turns it off.
        /// </summary>
        private static bool IsColorPrevalenceEnabled
            => Registry.CurrentUser.OpenSubKey(DwmRegPath)?.GetValue("ColorPrevalence") is not int dwmPrevalence ||
               dwmPrevalence != 0;

        /// <summary>
        /// Example: on a build at or above Windows10_1809 a popup gets acrylic blur, while a window
        /// on a build below Windows11 gets a gradient; with transparency turned off both get a
        /// gradient.
        /// </summary>
        private static DwmEnums.AccentState SelectAccentState(DwmEnums.AccentFlagsType type)
        {
            if (IsTransparancyDisabled)
            {
                return DwmEnums.AccentState.ACCENT_ENABLE_GRADIENT;
            }
            if (type is DwmEnums.AccentFlagsType.Popup)
            {
                var version = VersionInfo.CurrentVersion;
                return version switch
                {
                    var v when v >= VersionInfo.Windows10_1809 => DwmEnums.AccentState.ACCENT_ENABLE_ACRYLICBLURBEHIND,
                    var v when v >= VersionInfo.Windows10 => DwmEnums.AccentState.ACCENT_ENABLE_BLURBEHIND,
                    _ => DwmEnums.AccentState.ACCENT_ENABLE_GRADIENT
                };
            }
            return VersionInfo.CurrentVersion >= VersionInfo.Windows11
                ? DwmEnums.AccentState.ACCENT_ENABLE_ACRYLICBLURBEHIND
                : DwmEnums.AccentState.ACCENT_ENABLE_GRADIENT;
        }

        private static void ApplyAcrylicEffect(nint hWnd, Color accentColor, Themes theme, Color fallbackColor, DwmEnums.AccentFlagsType type, DwmEnums.AccentState? accentState = null)
        {
            try
            {
                // Auto is not resolved to the system theme; it is logged and forced to Dark before
                // anything is sent.
                if (theme == Themes.Auto)
                {
                    theme = Themes.Dark;
                    Log.Error($"{Themes.Auto} is not supported.");
                }
                var accent = new DwmEnums.AccentPolicy();
                var accentStructSize = Marshal.SizeOf(accent);

                accent.AccentState = accentState ?? SelectAccentState(type);

                // Window mode also marks the window as excluded from peek previews.
                if (type is DwmEnums.AccentFlagsType.Window)
                {
                    accent.AccentFlags = 0x2;
                    SetWindowAttribute(hWnd, DwmEnums.DwmWindowAttribute.DWMWA_EXCLUDED_FROM_PEEK, 1);
                }
                else
                {
                    accent.AccentFlags = 0x1E0;
                }
                // The gradient state has no blur to tint, so the fallback color is drawn instead
                // of the accent.
                var color = IsTransparancyDisabled || accent.AccentState == DwmEnums.AccentState.ACCENT_ENABLE_GRADIENT
                    ? fallbackColor : accentColor;

                // Packs the channels as R, G, B, A from the low byte up; for example A=0x80,
                // R=0x10, G=0x20, B=0x30 gives 0x80302010.
                accent.GradientColor = color.R | (color.G << 8) | (color.B << 0x10) | (color.A << 0x18);

                // The struct is copied to unmanaged memory because the native call takes a
                // pointer, and that memory is released right after the call returns.
                var accentPtr = Marshal.AllocHGlobal(accentStructSize);
                Marshal.StructureToPtr(accent, accentPtr, false);


                var data = new DwmEnums.WindowCompositionAttributeData
                {
                    Attribute = DwmEnums.WindowCompositionAttribute.WCA_ACCENT_POLICY,
                    SizeOfData = accentStructSize,
                    Data = accentPtr
                };

                SetWindowCompositionAttribute(hWnd, ref data);

                Marshal.FreeHGlobal(accentPtr);

                // With color prevalence on, the border takes the same color packed without its
                // alpha byte.
                var borderColor = IsColorPrevalenceEnabled ? color.R | (color.G << 8) | (color.B << 0x10) : -1; // -1 = DWMWA_COLOR_DEFAULT

                SetWindowAttribute(hWnd, DwmEnums.DwmWindowAttribute.DWMWA_WINDOW_CORNER_PREFERENCE, 2); // Always Round
                SetWindowAttribute(hWnd, DwmEnums.DwmWindowAttribute.DWMWA_USE_IMMERSIVE_DARK_MODE,
                    theme == Themes.Dark ? 1 : 0);
                SetWindowAttribute(hWnd, DwmEnums.DwmWindowAttribute.DWMWA_BORDER_COLOR, borderColor);
            }
            catch (Exception ex)
            {
                Log.Warning("Failed to apply Acrylic", ex);
            }
        }

        public static void ApplyAcrylicEffect(Popup popup, Color accent, Themes theme, Color fallbackColor)
        {
            // The handle comes from the source hosting the popup's child, so the popup must have a
            // child that is shown.
            var hWnd = ((HwndSource)PresentationSource.FromVisual(popup.Child)).Handle;
            ApplyAcrylicEffect(hWnd, accent, theme, fallbackColor, DwmEnums.AccentFlagsType.Popup);
        }

        public static void ApplyAcrylicEffect(ToolTip toolTip, Color accent, Themes theme, Color fallbackColor)
        {
            // A tooltip with no presentation source is skipped without any effect or log.
            var source = (HwndSource)PresentationSource.FromVisual(toolTip)!;
            if (source is not null)
            {
                ApplyAcrylicEffect(source.Handle, accent, theme, fallbackColor, DwmEnums.AccentFlagsType.Popup);
            }
        }

        public static void ApplyAcrylicEffect(Window window, Color accent, Themes theme, Color fallbackColor)
        {
            // EnsureHandle creates the native window when needed, so this works even before the
            // window is shown.
            var hWnd = new WindowInteropHelper(window).EnsureHandle();
            ApplyAcrylicEffect(hWnd, accent, theme, fallbackColor, DwmEnums.AccentFlagsType.Window);
        }

        /// <summary>
        /// Forces the gradient state and passes the given color as both accent and fallback, so the
        /// result depends on neither the registry nor the OS version; the existing handle is read
        /// without being created.
        /// </summary>
        public static void ApplyGradientEffect(Window window, Color color, Themes theme)
        {
            var hWnd = new WindowInteropHelper(window).Handle;
            ApplyAcrylicEffect(hWnd, color, theme, color, DwmEnums.AccentFlagsType.Window, DwmEnums.AccentState.ACCENT_ENABLE_GRADIENT);
        }
    }
}
