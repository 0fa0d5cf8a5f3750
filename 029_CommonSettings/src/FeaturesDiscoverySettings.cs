/*
 * Holds the XML-serialized list of discovered features, each stamped with the app version it was
 * recorded under, plus the version from which discovery tracking starts. Versions come from the
 * entry assembly and are kept as three-part strings such as 1.25.0.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Xml.Serialization;
using Common.Infrastructure.Helpers;
using Common.Settings.FeaturesDiscoverability;

namespace Common.Settings
{
	[Serializable]
	[XmlRoot("NewFeaturesDiscovery")]
	public class FeaturesDiscoverySettings
	{
		[XmlAttribute("StartingFrom")]
		public string StartingFromStr { get; set; }

		[XmlElement("Feature")]
		public List<Feature> Features { get; set; } 

		[XmlIgnore]
		public Version StartingFrom => VersionHelper.GetVersion(StartingFromStr) ?? GetCurrentAppVersion();

		public FeaturesDiscoverySettings()
		{
			Features = new List<Feature>();
			StartingFromStr = GetCurrentAppVersion().ToString(3);
		}

		/// <summary>
		/// Entries whose version string does not parse are skipped, and a later entry for the same
		/// feature overwrites an earlier one.
		/// </summary>
		public IReadOnlyDictionary<DiscoverableFeatures, Version> ToDictionary()
		{
			var dict = new Dictionary<DiscoverableFeatures, Version>();
			foreach (var feature in Features)
			{
				if (Version.TryParse(feature.Version, out var version))
				{
					dict[feature.Name] = version;
				}
			}

			return new ReadOnlyDictionary<DiscoverableFeatures, Version>(dict);
		}

		public void Add(DiscoverableFeatures feature)
		{
			// Removing old entries first leaves the feature with exactly one entry after Add,
			// stamped with the current version.
			Features.RemoveAll(i => i.Name == feature);
			Features.Add(new Feature { Name = feature, Version = Assembly.GetEntryAssembly().GetName().Version.ToString(3) });
		}

		private Version GetCurrentAppVersion()
		{
			var version = Assembly.GetEntryAssembly().GetName().Version;
			return new Version(version.Major, version.Minor, version.Build, 0);
		}

		public class Feature
		{
			[XmlAttribute]
			public DiscoverableFeatures Name { get; set; }

			[XmlAttribute]
			public string Version { get; set; }
		}
	}
}
