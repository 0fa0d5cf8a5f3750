using System;
using System.IO;
using System.Windows.Media;
using Common.ImageProcessing.Primitives;

namespace Common.Native.Models
{
    /// <summary>
    /// What is known of the monitor the main window is on: DPI, sizes and colour profile. The window
    /// helper writes it, image loading and drawing read it.
    /// </summary>
    public static class MonitorInfo
    {
        /// <summary>
        /// The sRGB profile Windows installs, used when a monitor has no profile of its own.
        /// </summary>
        public static readonly string DefaultColorProfile = Path.Combine(Environment.SystemDirectory, "spool", "drivers", "color", "sRGB Color Space Profile.icm");

        public static double Dpi { get; set; } = 96;

        /// <summary>
        /// The scale of the monitor against 96 DPI, e.g. 1.5 at 144 DPI.
        /// </summary>
        public static double ScaleDpi => Dpi / 96;

        /// <summary>
        /// The largest width and the largest height among all monitors, in pixels.
        /// </summary>
        public static IntSize MaxSize { get; set; }

        public static IntSize CurrentResolution { get; set; }

        /// <summary>
        /// The path of the current monitor's colour profile.
        /// </summary>
        public static string ColorProfile { get; private set; }

        /// <summary>
        /// The profile path handed to the native image engine.
        /// </summary>
        public static string MiplColorProfile => ColorProfile;

        /// <summary>
        /// The colour context of <see cref="ColorProfile"/>; null while no profile is set.
        /// </summary>
        public static ColorContext ColorContext { get; private set; }

        /// <summary>
        /// Sets the profile and its colour context. Returns false when the profile is the one already
        /// set.
        /// </summary>
        public static bool SetColorProfile(string colorProfile)
        {
            if (string.Equals(ColorProfile, colorProfile, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            var colorContext = new ColorContext(new Uri(colorProfile));
            ColorProfile = colorProfile;
            ColorContext = colorContext;
            return true;
        }
    }
}
