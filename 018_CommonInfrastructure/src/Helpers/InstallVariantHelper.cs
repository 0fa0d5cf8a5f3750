/*
 * Works out how the running copy was installed and turns that into a lowercase Sentry tag value.
 * Detection runs once per process: a packaged process wins. Otherwise the MSI database is asked
 * whether a product related to a fixed upgrade code is installed here; if not, the install is
 * direct. The NPU flag comes from a per-application registry value, is read afresh on every call
 * and is appended as a suffix.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Common.Infrastructure.Logics.Loggers;
using Microsoft.Win32;

namespace Common.Infrastructure.Helpers;

public static class InstallVariantHelper
{
    public const string SentryTagName = "install_variant";
    public const string NpuSuffix = "npu";

    /// <summary>
    /// With its default thread-safety mode, Lazy runs Detect at most once, on first access to
    /// Variant, even with concurrent callers.
    /// </summary>
    private static readonly Lazy<InstallVariantEnum> _variant = new(Detect);
    public static InstallVariantEnum Variant => _variant.Value;

    public static string GetTagValue(string appName)
    {
        // For example, Direct with the NPU flag set gives "direct-npu", and without the flag it
        // gives "direct".
        var baseTag = Variant.ToString().ToLowerInvariant();

        return IsIntelNpuBuild(appName)
            ? $"{baseTag}-{NpuSuffix}"
            : baseTag;
    }

    public static bool IsIntelNpuBuild(string appName)
    {
        if (string.IsNullOrEmpty(appName))
            return false;

        try
        {
            using var key = Registry.LocalMachine.OpenSubKey($@"SOFTWARE\Evderia\{appName}");
            // Only a non-zero integer value counts, so a string "1", a missing key or a missing
            // value all read as false.
            return key?.GetValue(IntelNpuRegistryValueName) is int v && v != 0;
        }
        catch (Exception ex)
        {
            Log.Warning(ex);
            return false;
        }
    }

    private static InstallVariantEnum Detect()
    {
        try
        {
            if (AppPackageHelper.IsRunningAsPackagedProcess())
                return InstallVariantEnum.MsStore;

            // An MSI-installed copy is reported as the Steam variant. IsInstalledByMsi handles its
            // own failures, so Unknown only arises from the packaged-process check throwing.
            return IsInstalledByMsi()
                ? InstallVariantEnum.Steam
                : InstallVariantEnum.Direct;
        }
        catch (Exception ex)
        {
            Log.Warning(ex);
            return InstallVariantEnum.Unknown;
        }
    }

    private static bool IsInstalledByMsi()
    {
        try
        {
            var currentDir = AppDomain.CurrentDomain.BaseDirectory;

            // Related products are enumerated by index until the call returns anything but
            // success, which also ends the loop when the list runs out.
            for (var i = 0;; i++)
            {
                var productCode = new StringBuilder(ProductCodeLength); // GUID is 38 chars + null.
                if (MsiEnumRelatedProductsW(MsiUpgradeCode, reserved: 0, i, productCode) != ErrorSuccess)
                    return false;

                var installLocation = GetMsiProductInfo(productCode.ToString(), MsiInstallLocationProperty);
                // A related product with no recorded install location counts as a match, as does
                // one whose location resolves to the app's base directory.
                if (string.IsNullOrEmpty(installLocation) || IsSameDirectory(installLocation, currentDir))
                    return true;
            }
        }
        catch (Exception ex)
        {
            Log.Warning(ex);
            return false;
        }
    }

    private static string GetMsiProductInfo(string productCode, string property)
    {
        // First call reports required buffer length; second call fills the buffer.
        var length = 0;
        var rc = MsiGetProductInfoW(productCode, property, null, ref length);
        if (rc != ErrorSuccess && rc != ErrorMoreData)
            return null;

        // The reported length leaves out the terminating null, so one is added for the buffer.
        length += 1;
        var buffer = new StringBuilder(length);
        return MsiGetProductInfoW(productCode, property, buffer, ref length) == ErrorSuccess
            ? buffer.ToString()
            : null;
    }

    private static bool IsSameDirectory(string first, string second) =>
        string.Equals(
            NormalizeDirectory(first),
            NormalizeDirectory(second),
            StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Trailing separators are stripped after GetFullPath, so "C:\App\" and "C:\app" compare equal
    /// under the case-insensitive match.
    /// </summary>
    private static string NormalizeDirectory(string path) =>
        System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar,
            System.IO.Path.AltDirectorySeparatorChar);

    private const string IntelNpuRegistryValueName = "IntelNPU";
    private const string MsiUpgradeCode = "{2D84196D-1EC7-4D11-9951-2DC89E88C7D1}";
    private const string MsiInstallLocationProperty = "InstallLocation";
    private const int ErrorSuccess = 0;
    private const int ErrorMoreData = 234;
    private const int ProductCodeLength = 39;

    [DllImport("msi.dll", CharSet = CharSet.Unicode, EntryPoint = "MsiEnumRelatedProductsW", ExactSpelling = true)]
    private static extern int MsiEnumRelatedProductsW(
        string upgradeCode, int reserved, int productIndex, StringBuilder productCode);

    [DllImport("msi.dll", CharSet = CharSet.Unicode, EntryPoint = "MsiGetProductInfoW", ExactSpelling = true)]
    private static extern int MsiGetProductInfoW(
        string productCode, string property, StringBuilder value, ref int valueLength);
}
