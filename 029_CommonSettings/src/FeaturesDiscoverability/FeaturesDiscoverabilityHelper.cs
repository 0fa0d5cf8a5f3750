/*
 * Tracks which discoverable features a user has already been shown, storing them through the
 * common settings. Each feature enum value carries one or more TargetVersion attributes, and
 * MarkAllAsSeen reads them by reflection to mark every feature whose versions are not newer than a
 * given app version. Settings and AppInfo are filled by Unity property injection, so they are only
 * usable on instances resolved from the container.
 */
using System;
using System.Linq;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Settings.Trace;
using Unity;

namespace Common.Settings.FeaturesDiscoverability
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    internal class TargetVersionAttribute : Attribute
    {
        public Version Version { get; }

        public TargetVersionAttribute(int major, int minor, int build)
        {
            Version = new Version(major, minor, build);
        }
    }

    /// <summary>
    /// Values are consecutive integers 1 to 12 written in binary, not one bit each, so combining
    /// them with | would produce the value of another member.
    /// </summary>
    public enum DiscoverableFeatures : ulong
    {
        None = 0,

        [TargetVersion(1, 21, 0)]
        Masking = 0b_0000_0000_0001,

        [TargetVersion(1, 20, 0)]
        HdrMerge = 0b_0000_0000_0010,

        [TargetVersion(1, 20, 0)]
        FocusStacking = 0b_0000_0000_0011,

        [TargetVersion(1, 20, 0)]
        Upscale = 0b_0000_0000_0100,

        [TargetVersion(1, 20, 0)]
        Panorama = 0b_0000_0000_0101,

        [TargetVersion(1, 20, 0)]
        BackgroundRemoval = 0b_0000_0000_0110,

        [TargetVersion(1, 20, 0)]
        SupersharpAIFilter = 0b_0000_0000_0111,

        [TargetVersion(1, 20, 0)]
        MagicLightAIFilter = 0b_0000_0000_1000,

        [TargetVersion(1, 20, 0)]
        NoiselessAIFilter = 0b_0000_0000_1001,

        [TargetVersion(1, 21, 0)]
        ColorSelection = 0b_0000_0000_1010,

        [TargetVersion(1, 21, 0)]
        ColorTransferFilter = 0b_0000_0000_1011,
        
        [TargetVersion(1, 25, 0)]
        PhotoRestoration = 0b_0000_0000_1100,
    }

    public interface IFeaturesDiscoverabilityHelper
    {
        bool IsNew(DiscoverableFeatures feature);

        void MarkAsSeen(DiscoverableFeatures feature);

        void MarkAllAsSeen(Version appVersion);
    }

    public class FeaturesDiscoverabilityHelper : IFeaturesDiscoverabilityHelper
    {
        private const int MinorVersionCount = 3;

        [Dependency]
        public ICommonSettings Settings { get; set; }

        [Dependency]
        public IApplicationInfo AppInfo { get; set; }

        public bool IsNew(DiscoverableFeatures feature)
        {
            return false;
        }

        /// <summary>
        /// None is ignored so it is never stored; any other value goes to Settings, which must
        /// already be injected.
        /// </summary>
        public void MarkAsSeen(DiscoverableFeatures feature)
        {
            if (feature != DiscoverableFeatures.None)
            {
                Settings.AddDiscoveredFeature(feature);
            }
        }

        public void MarkAllAsSeen(Version appVersion)
        {
            foreach (DiscoverableFeatures feature in Enum.GetValues(typeof(DiscoverableFeatures)))
            {
                if (feature == DiscoverableFeatures.None)
                {
                    continue;
                }

                // Looks up the enum field by name and collects every TargetVersion on it. A field
                // with no attribute yields an empty array, and All on an empty array is true, so
                // such a feature is always marked.
                var featureVersion = typeof(DiscoverableFeatures)
                                                                    .GetMember(feature.ToString())
                                                                    .FirstOrDefault()
                                                                    ?.GetCustomAttributes(typeof(TargetVersionAttribute), false)
                                                                    ?.Cast<TargetVersionAttribute>()
                                                                    .Select(i => i.Version)
                                                                    .ToArray();
                // Example: with appVersion 1.21.0, Masking (1.21.0) and HdrMerge (1.20.0) are
                // marked, while PhotoRestoration (1.25.0) is not.
                if (featureVersion.All(featureVersion => featureVersion <= appVersion))
                {
                    MarkAsSeen(feature);
                }
            }
        }


        /// <summary>
        /// True only when both versions share a major number and the feature's minor lies between
        /// the current minor minus n and the current minor, inclusive. With current 1.25 and n of
        /// 3, minors 22 to 25 qualify, while 1.26 and 2.25 do not.
        /// </summary>
        private bool IsWithinLastNVersions(Version featureVersion, Version currentAppVersion, int n)
        {
            var isWithinNversions = false;
            if (featureVersion.Major == currentAppVersion.Major)
            {
                var limitVersion = currentAppVersion.Minor - n;
                isWithinNversions = featureVersion.Minor <= currentAppVersion.Minor && featureVersion.Minor >= limitVersion;
            }

            return isWithinNversions;
        }
    }
}
