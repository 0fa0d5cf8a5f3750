using Common.Infrastructure.Common.CrashLogging;
using Common.Settings.Trace;
using Sydalin.DAM.Core.Providers;

namespace Sydalin4.Tests.Catalog
{
    /// <summary>
    /// The start's instance check: ApplicationBase.OnStartup takes the single-instance mutex unless
    /// the debug settings it resolves (DebugSettingsProvider over the program's paths provider) allow
    /// several instances; -initDebugSettings makes it rewrite them with defaults first.
    /// </summary>
    public class StartupTests
    {
        [Fact]
        public void OnlyStoredDebugSettingsAllowSeveralInstancesAndDefaultsRestoreTheMutex()
        {
            // The program's paths provider under a name of its own, so no real settings are touched.
            var paths = new DAMPathsProvider("Sydalin4-tj1-" + Guid.NewGuid().ToString("N"));
            var provider = new DebugSettingsProvider(paths);
            var file = paths.GetDebugSettingFilePath();
            bool AllowsSeveral() => provider.GetSettings().GlobalSettings.AllowMultipleInstances;
            try
            {
                Assert.False(AllowsSeveral());

                Directory.CreateDirectory(paths.GetAppSettingsFolder());
                File.WriteAllText(file, "{ not json");
                Assert.False(AllowsSeveral());

                File.WriteAllText(file, "{ \"GlobalSettings\": { \"AllowMultipleInstances\": true } }");
                Assert.True(AllowsSeveral());

                provider.CreateDefaultSettings();
                Assert.False(AllowsSeveral());
                Assert.Contains("\"AllowMultipleInstances\": false", File.ReadAllText(file));
            }
            finally
            {
                if (Directory.Exists(paths.GetDataFolderPath()))
                {
                    Directory.Delete(paths.GetDataFolderPath(), true);
                }
            }
        }

        [Fact]
        public void InitDebugSettingsOnAFirstStartWritesDefaultsAndAStartupCrashTheyRequestIsThrownMarked()
        {
            var paths = new DAMPathsProvider("Sydalin4-tj2-" + Guid.NewGuid().ToString("N"));
            var provider = new DebugSettingsProvider(paths);
            // As ApplicationBase.OnStartup reads it once the crash reporting is set up.
            void ThrowStartupCrashIfRequested() => TestCrashHelper.ThrowStartupCrashIfRequested(provider.GetSettings().TestCrashes.StartupCrash);
            try
            {
                // A first start: no Settings folder yet.
                Assert.False(Directory.Exists(paths.GetAppSettingsFolder()));
                provider.CreateDefaultSettings();
                Assert.Contains("\"StartupCrash\": \"None\"", File.ReadAllText(paths.GetDebugSettingFilePath()));
                ThrowStartupCrashIfRequested();

                File.WriteAllText(paths.GetDebugSettingFilePath(), "{ \"TestCrashes\": { \"StartupCrash\": \"BrokenInstall\" } }");
                var crash = Assert.Throws<DllNotFoundException>(ThrowStartupCrashIfRequested);
                Assert.True(TestCrashHelper.IsTestCrash(crash));
            }
            finally
            {
                if (Directory.Exists(paths.GetDataFolderPath()))
                {
                    Directory.Delete(paths.GetDataFolderPath(), true);
                }
            }
        }
    }
}
