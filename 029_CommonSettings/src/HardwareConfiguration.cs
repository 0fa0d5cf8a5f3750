/*
 * Keeps a hardware description as an XML file in the app settings folder and reports when it
 * differs from a freshly gathered one. The injection constructor loads the file or, when loading
 * fails, writes the current values. CheckIfConfigurationChanged compares by serialized XML and
 * overwrites the stored copy on a change. Only public properties reach the XML, so the path fields
 * stay out of it.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Settings
{
	[Serializable]
	public class HardwareConfiguration : IHardwareConfiguration
	{
		private const string _hardwareInfoFilename = "HardwareConfiguration.xml";

        private readonly string _hardwareInfoDirectory;
        private readonly string _hardwareInfoPath;

        public string UID { get; set; }

		public string OsVersion { get; set; }

		public string OsBuild { get; set; }

		public string DeviceModel { get; set; }

		public string Processors { get; set; }

		public string RAM { get; set; }

		public string Videos { get; set; }

		public string VideoDriverVersions { get; set; }

		public string CurrentResolution { get; set; }

		public string AllResolutions { get; set; }

		[Unity.InjectionConstructorAttribute]
		public HardwareConfiguration(IPathsProvider pathsProvider)
			: this()
		{
            _hardwareInfoDirectory = pathsProvider.GetAppSettingsFolder();
			_hardwareInfoPath = Path.Combine(_hardwareInfoDirectory, _hardwareInfoFilename);

            if (!Load())
			{
				Save();
			}
		}

		/// <summary>
		/// XmlSerializer needs this parameterless constructor; instances made this way have no file
		/// path.
		/// </summary>
		public HardwareConfiguration()
		{
		}

		/// <summary>
		/// Failures, including a missing path, are logged as warnings and not rethrown.
		/// </summary>
		public void Save()
		{
			try
			{
				if (!Directory.Exists(_hardwareInfoDirectory))
				{
					Directory.CreateDirectory(_hardwareInfoDirectory);
				}

				using (var outputFile = new StreamWriter(_hardwareInfoPath))
				{
					var xs = new XmlSerializer(typeof(HardwareConfiguration));
					xs.Serialize(outputFile, this);
				}
			}
			catch (Exception e)
			{
				Log.Warning(e);
			}
		}

		public bool Load()
		{
            if (!File.Exists(_hardwareInfoPath))
                return false;

			try
			{
				using (var inputFile = new StreamReader(_hardwareInfoPath))
				{
					var xs = new XmlSerializer(typeof(HardwareConfiguration));
					// A null result from the cast makes ReadHardwareInfo throw, which the catch
					// turns into false.
					ReadHardwareInfo(xs.Deserialize(inputFile) as HardwareConfiguration);
				}
			}
			catch (Exception e)
			{
				Log.Warning(e);
				return false;
			}

			return true;
		}

		public bool CheckIfConfigurationChanged(IHardwareConfiguration currentConfiguration)
		{
			// Both sides are serialized to XML and compared ignoring case, so any property
			// difference, such as another CurrentResolution, counts as a change.
			var wasChanged = string.Compare(ToString(), currentConfiguration.ToString(), StringComparison.InvariantCultureIgnoreCase) != 0;
			if (wasChanged)
			{
				// On a change the stored copy takes the new values and is written, so the next
				// call with the same configuration returns false.
				ReadHardwareInfo(currentConfiguration);
				Save();
			}

			return wasChanged;
		}

		public override string ToString()
		{
			using (var writer = new StringWriter())
			{
				var xs = new XmlSerializer(typeof(HardwareConfiguration));
				xs.Serialize(writer, this);
				return writer.ToString();
			}
		}

		private void ReadHardwareInfo(IHardwareConfiguration hardwareInfo)
		{
			UID = hardwareInfo.UID;
			OsVersion = hardwareInfo.OsVersion;
			OsBuild = hardwareInfo.OsBuild;
			DeviceModel = hardwareInfo.DeviceModel;
			Processors = hardwareInfo.Processors;
			RAM = hardwareInfo.RAM;
			Videos = hardwareInfo.Videos;
			VideoDriverVersions = hardwareInfo.VideoDriverVersions;
			CurrentResolution = hardwareInfo.CurrentResolution;
			AllResolutions = hardwareInfo.AllResolutions;
		}
	}
}
