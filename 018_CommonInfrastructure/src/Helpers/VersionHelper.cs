using System;
using System.Reflection;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Helpers
{
    /// <summary>
    /// Compares versions with the version of the running application (its entry assembly).
    /// </summary>
    public class VersionHelper : IVersionHelper
    {
        /// <summary>
        /// Null when the text is no version.
        /// </summary>
        public static Version GetVersion(string version)
        {
            return Version.TryParse(version, out var result) ? result : null;
        }

        /// <summary>
        /// True when the version is newer than the running application's.
        /// </summary>
        public bool IsVersionActual(string version)
        {
            var newVersion = GetVersion(version);
            return newVersion != null && newVersion > GetCurrentVersion();
        }

        public string GetApplicationVersion()
        {
            return GetCurrentVersion().ToString();
        }

        private static Version GetCurrentVersion()
        {
            return Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(0, 0, 0, 0);
        }
    }
}
