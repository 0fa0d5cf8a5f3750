using System;
using System.Runtime.InteropServices;
using System.Windows;
using Common.Infrastructure.DataModels;

namespace Common.Infrastructure.Factories
{
    /// <summary>
    /// Reads a monitor's physical size and resolution from the device context of its display
    /// device.
    /// </summary>
    public static class MonitorSettingsHelper
    {
        /// <summary>
        /// GetDeviceCaps indexes: HORZSIZE and VERTSIZE return millimetres, HORZRES and VERTRES
        /// return pixels.
        /// </summary>
        private const int HORZSIZE = 4;
        private const int VERTSIZE = 6;
        private const int HORZRES = 8;
        private const int VERTRES = 10;
        private const double MillimetersPerInch = 25.4;

        public static IMonitorSettings CreateMonitorSettings(string deviceName)
        {
            // The finally block deletes this DC even if one of the reads throws.
            var hdc = CreateDC(null, deviceName, null, IntPtr.Zero);
            try
            {
                // Millimetres are converted to inches: 527 x 296 mm gives about 20.75 x 11.65 in.
                var physicalSize = new Size(GetDeviceCaps(hdc, HORZSIZE) / MillimetersPerInch, GetDeviceCaps(hdc, VERTSIZE) / MillimetersPerInch);
                var resolution = new Size(GetDeviceCaps(hdc, HORZRES), GetDeviceCaps(hdc, VERTRES));
                return new MonitorSettings(deviceName, physicalSize, resolution);
            }
            finally
            {
                DeleteDC(hdc);
            }
        }

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateDC(string driver, string device, string output, IntPtr initData);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int index);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteDC(IntPtr hdc);

        private class MonitorSettings : IMonitorSettings
        {
            public MonitorSettings(string deviceName, Size physicalSizeInch, Size resolution)
            {
                DeviceName = deviceName;
                PhysicalSizeInch = physicalSizeInch;
                Resolution = resolution;
                var diagonalInch = Math.Sqrt(physicalSizeInch.Width * physicalSizeInch.Width + physicalSizeInch.Height * physicalSizeInch.Height);
                // Pixels per inch are taken along the diagonal. For example, 1920 x 1080 on 20.75
                // x 11.65 in gives 2203 px over 23.80 in, about 92.6. A zero physical size gives 0
                // instead of a division by zero.
                PixelPerInch = diagonalInch > 0 ? Math.Sqrt(resolution.Width * resolution.Width + resolution.Height * resolution.Height) / diagonalInch : 0;
            }

            public string DeviceName { get; }

            public Size PhysicalSizeInch { get; }

            public Size Resolution { get; }

            public double PixelPerInch { get; }
        }
    }
}
