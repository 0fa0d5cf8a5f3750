/*
 * Converts angles between degrees and radians using the factor Math.PI / 180.
 */
namespace Common.UI.Helpers;

public static class AngleHelper
{
    public static double DegreesToRadians(double degrees)
    {
        return degrees * Math.PI / 180;
    }

    public static double RadiansToDegrees(double radians)
    {
        return radians * 180 / Math.PI;
    }
}
