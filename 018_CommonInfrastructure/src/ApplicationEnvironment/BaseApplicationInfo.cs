/*
 * Supplies the common application facts for each edition. The abstract members give the licensing
 * name, IDs, bundle and default preset group. Name and version are read from the entry assembly,
 * and the version strings, bundle string and flags are derived from these.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Special;

namespace Common.Infrastructure.ApplicationEnvironment
{
    /// <summary>
    /// Name and version come from the entry assembly; each edition names its IDs, bundle and
    /// default preset group.
    /// </summary>
    public abstract class BaseApplicationInfo : IApplicationInfo
    {
        public abstract string AppNameLicensing { get; }

        public abstract ApplicationIDEnum ApplicationID { get; }

        public abstract ApplicationTypeEnum ApplicationType { get; }

        public abstract BundleIdEnum BundleId { get; }

        public abstract int DefaultPresetGroupId { get; }

        public virtual string AppName => Assembly.GetEntryAssembly()?.GetName().Name;

        public virtual Version AppVersion => Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(0, 0, 0, 0);

        public string AppVersionFull => AppVersion.ToString();

        public string AppVersionShort => AppVersion.ToString(3);

        /// <summary>
        /// The bundle enum's numeric value, written as a string.
        /// </summary>
        public string BundleIdStr => ((int)BundleId).ToString();

        public bool IsWindowsStore => AppPackageHelper.IsRunningAsPackagedProcess();

        public bool IsChineseVersion => BundleId == BundleIdEnum.Sydalin3cn;

        public double GetExecutingTimeInSeconds()
        {
            using var process = Process.GetCurrentProcess();
            // Seconds since the process started, measured in local time. The using statement
            // releases the Process object.
            return (DateTime.Now - process.StartTime).TotalSeconds;
        }
    }
}
