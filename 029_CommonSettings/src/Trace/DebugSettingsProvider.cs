/*
 * Reads debug settings from a JSON file whose path IPathsProvider supplies, and writes a default
 * file to the same path. GetSettings logs any failure to open or parse the file and returns a
 * fresh DebugSettings instead, so callers get defaults in that case.
 */
using System;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics.Loggers;
using Common.Settings.Trace.DataModels;
using Newtonsoft.Json;

namespace Common.Settings.Trace
{
    public class DebugSettingsProvider : IDebugSettingsProvider
    {
        private readonly string _settingsFilePath;

        public DebugSettingsProvider(IPathsProvider pathProvider)
        {
            _settingsFilePath = pathProvider.GetDebugSettingFilePath();
        }

        public IDebugSettings GetSettings()
        {
            // Every exception type is caught here, including a missing file, so a machine without
            // the file runs on defaults.
            try
            {
                using (var file = System.IO.File.OpenText(_settingsFilePath))
                {
                    var serializer = new JsonSerializer();
                    return (DebugSettings)serializer.Deserialize(file, typeof(DebugSettings));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            return new DebugSettings();
        }

        /// <summary>
        /// Overwrites any existing file with default values, creating its folder on a first start.
        /// Unlike GetSettings, its I/O exceptions reach the caller.
        /// </summary>
        public void CreateDefaultSettings()
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_settingsFilePath));
            var settingsSerializer = new JsonSerializer();
            using (var sw = new System.IO.StreamWriter(_settingsFilePath))
            {
                using (JsonWriter writer = new JsonTextWriter(sw))
                {
                    // Indented output keeps the default file readable for editing by hand.
                    writer.Formatting = Formatting.Indented;
                    settingsSerializer.Serialize(writer, new DebugSettings());
                }
            }
        }
    }
}
