using System.Runtime.InteropServices;

namespace Common.Infrastructure.Helpers;

/// <summary>
/// Tells whether the process runs with a package identity (an MSIX/Store install).
/// </summary>
public static class AppPackageHelper
{
    private const int AppModelErrorNoPackage = 15700;

    public static bool IsRunningAsPackagedProcess()
    {
        var length = 0;
        return GetCurrentPackageFullName(ref length, null) != AppModelErrorNoPackage;
    }

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetCurrentPackageFullName(ref int packageFullNameLength, char[] packageFullName);
}
