/*
 * Static settings for every logger, computed at type load and changed only by Initialize.
 * Initialize has to run before logging relies on them. FileLog reads LogFolder on every write, and
 * Log reads the profiling flag, the offline path and the size limit on each call, so values read
 * later take effect for all writes after that.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace Common.Infrastructure.Logics.Loggers
{
    /// <summary>
    /// Where the logs go and which optional logs are on. Initialize reads the optional
    /// LogSettings.json from the log folder; without it every option keeps its default.
    /// </summary>
    public static class LogSettings
    {
        private const string SettingsFileName = "LogSettings.json";

        /// <summary>
        /// The default folder is the per-user local application data folder plus the entry assembly
        /// name plus Logs. Initialize looks for the settings file in whatever folder is current
        /// when it runs.
        /// </summary>
        public static string LogFolder { get; private set; } = GetDefaultLogFolder();

        public static bool IsLogAnalytic { get; private set; }

        public static bool IsProfilePerformance { get; private set; }

        public static bool IsSetCountDocumentCopiesForPresets { get; private set; }

        public static int CountDocumentCopiesForPresets { get; private set; }

        /// <summary>
        /// The default is 1 MiB (1,048,576). Log.OfflineAnalyticEvent compares it with the file
        /// length plus the length of the new line.
        /// </summary>
        public static int OfflineAnalyticMaxLogSize { get; private set; } = 1024 * 1024;

        public static string OfflineAnalyticPath => Path.Combine(LogFolder, "OfflineAnalytic");

        public static void Initialize()
        {
            var settingsPath = Path.Combine(LogFolder, SettingsFileName);
            // With no settings file, every option keeps its default.
            if (!File.Exists(settingsPath))
            {
                return;
            }

            try
            {
                using var document = JsonDocument.Parse(File.ReadAllText(settingsPath));
                var root = document.RootElement;
                // A LogFolder value that is not a JSON string is ignored, and the default folder
                // stays.
                if (root.TryGetProperty(nameof(LogFolder), out var folder) && folder.ValueKind == JsonValueKind.String)
                {
                    LogFolder = folder.GetString();
                }

                if (root.TryGetProperty(nameof(IsLogAnalytic), out var logAnalytic))
                {
                    // A value that is not true or false makes GetBoolean throw. The catch below
                    // then skips every later property, while those already read stay applied.
                    IsLogAnalytic = logAnalytic.GetBoolean();
                }

                if (root.TryGetProperty(nameof(IsProfilePerformance), out var profilePerformance))
                {
                    IsProfilePerformance = profilePerformance.GetBoolean();
                }

                if (root.TryGetProperty(nameof(CountDocumentCopiesForPresets), out var count))
                {
                    CountDocumentCopiesForPresets = count.GetInt32();
                    // The flag lets callers tell a configured count of 0 from no count at all.
                    IsSetCountDocumentCopiesForPresets = true;
                }

                if (root.TryGetProperty(nameof(OfflineAnalyticMaxLogSize), out var maxSize))
                {
                    OfflineAnalyticMaxLogSize = maxSize.GetInt32();
                }
            }
            catch (Exception ex)
            {
                // The warning goes to LogFolder, which may already be the folder read from the
                // file.
                Log.Warning($"Log settings {settingsPath} could not be read", ex);
            }
        }

        private static string GetDefaultLogFolder()
        {
            // If there is no entry assembly, the folder name falls back to "Application".
            var applicationName = Assembly.GetEntryAssembly()?.GetName().Name ?? "Application";
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), applicationName, "Logs");
        }
    }
}
