/*
 * Read-only description of a display: device name, physical size in inches, resolution and pixel
 * density.
 */
using System.Windows;

namespace Common.Infrastructure.DataModels
{
    public interface IMonitorSettings
    {
        string DeviceName { get; }
        Size PhysicalSizeInch { get; }
        Size Resolution { get; }
        double PixelPerInch { get; }
    }
}
