using Common.Infrastructure.Interfaces;
using Microsoft.Win32;

namespace Common.Plugin.Models
{
    /// <summary>
    /// Keeps the application's own registry key, where the host plug-ins look up the program.
    /// </summary>
    public class RegistryHelper
    {
        private const string InstallPathValue = "InstallPath";

        private readonly IApplicationInfo _applicationInfo;

        public RegistryHelper(IApplicationInfo applicationInfo)
        {
            _applicationInfo = applicationInfo;
        }

        /// <summary>
        /// Creates the key under HKCU\Software\{AppName} when missing and points it at the running
        /// program's folder.
        /// </summary>
        public void CheckSydalinRegKey()
        {
            if (!OperatingSystem.IsWindows())
            {
                return;
            }

            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\" + _applicationInfo.AppName))
            {
                var installPath = AppDomain.CurrentDomain.BaseDirectory;
                if (!string.Equals(key.GetValue(InstallPathValue) as string, installPath, StringComparison.OrdinalIgnoreCase))
                {
                    key.SetValue(InstallPathValue, installPath);
                }
            }
        }
    }
}
