using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Unity;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Facts about the running application from the registered IApplicationInfo, and closing,
    /// exiting and restarting it.
    /// </summary>
    public static class ApplicationHelper
    {
        public static IApplicationInfo AppInfo => IOContainer.Instance.Resolve<IApplicationInfo>();

        public static bool IsAurora => AppInfo.BundleId == BundleIdEnum.Aurora;

        public static bool IsSydalin => AppInfo.BundleId is BundleIdEnum.Sydalin or BundleIdEnum.SydalinFlex
            or BundleIdEnum.Sydalin3cn or BundleIdEnum.Sydalin4;

        public static bool IsExpress => AppInfo.AppName?.Contains("Express", StringComparison.OrdinalIgnoreCase) == true;

        /// <summary>
        /// Analytics identify the client by the user's hardware ID.
        /// </summary>
        public static string ClientId => IOContainer.Instance.Resolve<IHardwareHelper>().GetUserHID();

        public static string FullAppVersion => AppInfo.AppVersionFull;

        /// <summary>
        /// Features behind a permission are open only to a confirmed membership; with no licence
        /// state registered they stay locked.
        /// </summary>
        public static bool IsEnabled(PermissionEnum permission)
        {
            var registration = IOContainer.Instance?.Registrations
                .FirstOrDefault(r => typeof(ILicenseState).IsAssignableFrom(r.RegisteredType));
            if (registration == null)
            {
                return false;
            }

            var licenseState = (ILicenseState)IOContainer.Instance.Resolve(registration.RegisteredType, registration.Name);
            return licenseState.IsMembership;
        }

        public static string GetAboutVersion()
        {
            return AppInfo.AppVersionFull;
        }

        /// <summary>
        /// Trace output goes to the application log.
        /// </summary>
        public static void InitDebugTraceListener()
        {
            Trace.Listeners.Add(new LogTraceListener());
        }

        public static void CloseApplication(IDispatcher dispatcher)
        {
            dispatcher.Invoke(() => Application.Current?.Shutdown());
        }

        public static void ForceExit()
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// Tells the user why, starts this executable again elevated and shuts this instance down.
        /// If the user refuses elevation, the application keeps running.
        /// </summary>
        public static void AskAdminPermission(string message)
        {
            MessageBox.Show(message, AppInfo.AppName);
            try
            {
                Process.Start(new ProcessStartInfo(Environment.ProcessPath) { UseShellExecute = true, Verb = "runas" });
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                Log.Warning("Elevated restart was refused", ex);
                return;
            }

            Application.Current?.Shutdown();
        }

        private sealed class LogTraceListener : TraceListener
        {
            public override void Write(string message) => Log.Info(message);

            public override void WriteLine(string message) => Log.Info(message);
        }
    }
}
