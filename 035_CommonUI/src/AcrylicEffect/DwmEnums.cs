using System;
using System.Linq;

namespace Common.UI.AcrylicEffect
{
    /// <summary>
    /// Native values passed to the Windows desktop window manager; each number must stay exactly as
    /// defined by the platform, never renumbered.
    /// </summary>
    internal static class DwmEnums
    {
        /// <summary>
        /// Goes into AccentPolicy.AccentFlags, which is an int, so the value is cast when filled
        /// in.
        /// </summary>
        internal enum AccentFlagsType
        {
            /// <summary>
            /// Default flags
            /// </summary>
            Window = 0,

            Popup = 1,
        }

        /// <summary>
        /// No zero-value member is added because every value here is fixed by the platform.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1008:Enums should have zero value", Justification = "Value is defined externally")]
        internal enum AccentState
        {
            /// <summary>
            /// Blur disabled
            /// </summary>
            ACCENT_DISABLED = 0,

            ACCENT_ENABLE_GRADIENT = 1,

            ACCENT_ENABLE_TRANSPARENTGRADIENT = 2,

            /// <summary>
            /// Classic blur
            /// API Build 17063 and later
            /// </summary>
            ACCENT_ENABLE_BLURBEHIND = 3,

            /// <summary>
            /// Acrylic blur with optional ARGB tint
            /// API Build 17063 and later
            /// </summary>
            ACCENT_ENABLE_ACRYLICBLURBEHIND = 4,

            /// <summary>
            /// Acrylic blur with HostBackdropBrush instead of an ARGB color parameter on AccentPolicy
            /// API Build 17763 and later
            /// </summary>
            ACCENT_ENABLE_HOSTBACKDROP = 5,

            /// <summary>
            /// Upper bound of the known states; values from here on are not valid accent states.
            /// </summary>
            ACCENT_INVALID_STATE = 6,
        }


        /// <summary>
        /// Numbers start at one; zero is not a member here, so a default-initialized field holds no
        /// named value.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1069:Enums values should not be duplicated", Justification = "Enum members are Windows API Flags, representing platform values")]
        internal enum DwmCornerRadius
        {
            /// <summary>
            /// Don't round corners.
            /// </summary>
            DWMWCP_DONOTROUND = 1,

            /// <summary>
            /// Default rounding of corners.
            /// </summary>
            DWMWCP_ROUND = 2,

            /// <summary>
            /// Round the corners if appropriate.
            /// </summary>
            DWMWCP_ROUNDSMALL = 3,
        }

        /// <summary>
        /// Flags for SetWindowAttribute, see https://msdn.microsoft.com/en-us/library/windows/desktop/aa969508.aspx
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1008:Enums should have zero value", Justification = "Values are defined externally")]
        [Flags]
        internal enum DwmWindowAttribute : uint
        {
            /// <summary>
            /// [set] Don't show the transition animation on the top level window.
            /// </summary>
            DWMWA_TRANSITIONS_FORCEDISABLED = 3,

            /// <summary>
            /// [get, set] Exclude the window from being displayed during an aero peek.
            /// </summary>
            DWMWA_EXCLUDED_FROM_PEEK = 12,

            /// <summary>
            /// use HostBackdropBrush
            /// </summary>
            DWMWA_USE_HOSTBACKDROPBRUSH = 17,

            /// <summary>
            /// [set] Force this window to display using acrylic. Meant for temporary 
            /// use only, approved apps only.
            /// </summary>
            DWMWA_ACCENT_POLICY = 19,

            /// <summary>
            /// [set] Window prefers dark mode colors.
            /// </summary>
            DWMWA_USE_IMMERSIVE_DARK_MODE = 20,

            /// <summary>
            /// [set, get] Controls the policy that rounds top level window corners.
            /// </summary>
            DWMWA_WINDOW_CORNER_PREFERENCE = 33,

            /// <summary>
            /// [set, get] Controls the color of the 1px window border.
            /// </summary>
            DWMWA_BORDER_COLOR = 34,

            /// <summary>
            /// [set, get] Controls the color of a caption.
            /// </summary>
            DWMWA_CAPTION_COLOR = 35,

            /// <summary>
            /// [set, get] Controls the color of caption text.
            /// </summary>
            DWMWA_TEXT_COLOR = 36,

            /// <summary>
            /// [set] Specifies whether the Mica material should be applied.
            /// </summary>
            DWMWA_SYSTEMBACKDROP_TYPE = 38,


            /// <summary>
            /// [set] Force this window to display using Mica.
            /// Mica is only available starting with Windows build 22621.
            /// </summary>
            DWMWA_MICA_EFFECT = 1029
        }


        /// <summary>
        /// Passed as WindowCompositionAttributeData.Attribute; WCA_ACCENT_POLICY expects Data to
        /// point at an AccentPolicy.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1008:Enums should have zero value", Justification = "Values are defined externally")]
        internal enum WindowCompositionAttribute
        {
            WCA_FORCE_ACTIVEWINDOW_APPEARANCE = 15,

            WCA_ACCENT_POLICY = 19,
        }

        /// <summary>
        /// Field order and types form the native memory layout; reordering or resizing a field
        /// breaks the native call.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1815:Override equals and operator equals on value types", Justification = "Value is defined externally")]
        internal struct AccentPolicy
        {
            public AccentState AccentState;

            public int AccentFlags;

            /// <summary>
            /// Tint colour packed into one int, used with the acrylic state.
            /// </summary>
            public int GradientColor;

            public int AnimationId;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1815:Override equals and operator equals on value types", Justification = "Value is defined externally")]
        internal struct WindowCompositionAttributeData
        {
            public WindowCompositionAttribute Attribute;

            /// <summary>
            /// Points to unmanaged memory holding the payload, for example a marshalled
            /// AccentPolicy.
            /// </summary>
            public IntPtr Data;

            /// <summary>
            /// Byte size of the payload behind Data; it must match the struct really pointed to.
            /// </summary>
            public int SizeOfData;
        }
    }
}
