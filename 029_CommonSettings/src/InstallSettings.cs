/*
 * Holds two analytics flags and reads or writes them as XML in InstallSettings.xml, inside the
 * folder given to the constructor. Save creates the folder when needed and overwrites the file.
 * Load copies values from a freshly deserialized instance onto this one and reports success.
 * Errors in both are logged as warnings rather than thrown.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Settings
{
    [Serializable]
    public class InstallSettings
    {
        private const string _installSettingsFilename = "InstallSettings.xml";

        /// <summary>
        /// Not serialized, because XmlSerializer writes only public read/write properties; the path
        /// never appears in the file.
        /// </summary>
        private readonly string _installSettingsDirectory;
        private readonly string _installSettingsPath;

        public bool AnalyticsDisabled { get; set; }
        public bool ServerAnalyticsSettingsNotified { get; set; }

        public InstallSettings(string appSettingsFolder)
            : this()
        {
            _installSettingsDirectory = appSettingsFolder;
            _installSettingsPath = Path.Combine(_installSettingsDirectory, _installSettingsFilename);
        }

        /// <summary>
        /// XmlSerializer builds instances through this constructor. A file lacking an element
        /// therefore keeps these defaults: AnalyticsDisabled false and
        /// ServerAnalyticsSettingsNotified true.
        /// </summary>
        public InstallSettings()
        {
            AnalyticsDisabled = false;
            ServerAnalyticsSettingsNotified = true;
        }

        public void Save()
        {
            try
            {
                if (!Directory.Exists(_installSettingsDirectory))
                {
                    Directory.CreateDirectory(_installSettingsDirectory);
                }

                using (StreamWriter streamWriter = new StreamWriter(_installSettingsPath))
                {
                    var serializer = new XmlSerializer(typeof(InstallSettings));
                    serializer.Serialize(streamWriter, this);
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
        }

        public bool Load()
        {
            if (!File.Exists(_installSettingsPath))
            {
                return false;
            }

            try
            {
                using (var streamReader = new StreamReader(_installSettingsPath))
                {
                    var serializer = new XmlSerializer(typeof(InstallSettings));
                    // A deserialized object that is not an InstallSettings becomes null.
                    // ReadSettings then throws, and the catch below turns that into false.
                    ReadSettings(serializer.Deserialize(streamReader) as InstallSettings);
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                return false;
            }

            return true;
        }

        private void ReadSettings(InstallSettings installSettings)
        {
            AnalyticsDisabled = installSettings.AnalyticsDisabled;
            ServerAnalyticsSettingsNotified = installSettings.ServerAnalyticsSettingsNotified;
        }
    }
}
