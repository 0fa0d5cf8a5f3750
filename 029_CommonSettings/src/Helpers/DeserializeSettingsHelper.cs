/*
 * Reads the loader settings file and upgrades files in the older layout along the way. The file is
 * parsed once as an XDocument to detect and later read plain string preset lists, then read again
 * through XmlSerializer. Old-layout files are copied into a fresh LoaderSettings by
 * MigrateSettings and saved at once, while newer files are returned as deserialized. Any failure
 * is logged and reported as false.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Unity;

namespace Common.Settings.Helpers
{
    public static class DeserializeSettingsHelper
    {
        /// <summary>
        /// Resolved from the shared container when the class is first used, so IApplicationInfo
        /// must be registered by then or the type fails to initialize.
        /// </summary>
        private static IApplicationInfo _applicationInfo = IOContainer.Instance.Resolve<IApplicationInfo>();

        /// <summary>
        /// Returns false for a missing file or any exception, leaving settings null; otherwise
        /// returns true with the loaded or migrated settings.
        /// </summary>
        public static bool TryDeserializeLoaderSettings(string path, out LoaderSettings settings)
        {
            settings = null;
            if (!File.Exists(path)) 
                return false;

            try
            {
                // The document is kept for MigrateSettings, which reads the raw string elements
                // the old layout stores.
                var xmlDoc = XDocument.Load(path);
                var root = xmlDoc.Root;

                using (var inputFile = new StreamReader(path))
                {
                    // Files whose preset lists are still plain string lists go through migration
                    // and rewrite the file; newer files deserialize as is.
                    var hasPlainPresetLists = root != null &&
                        new[] { "FavoritePresets", "FavoritePresetCollections", "UserPresets" }
                            .Any(name => root.Descendants(name).Elements("string").Any());
                    if (hasPlainPresetLists)
                    {
                        // The old file is first read as LoaderSettings to pick up its other
                        // properties; the preset lists are rebuilt from the XML afterwards.
                        var xs = new XmlSerializer(typeof(LoaderSettings));
                        if (xs.Deserialize(inputFile) is LoaderSettings oldSettings)
                        {
                            settings = MigrateSettings(oldSettings, xmlDoc);
                            settings.Save();
                        }
                    }
                    else
                    {
                        var xs = new XmlSerializer(typeof(LoaderSettings));
                        settings = xs.Deserialize(inputFile) as LoaderSettings;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Warning(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies every listed property from the old settings by assignment, so reference-type
        /// values are shared with oldSettings, and rebuilds the three preset sets from the XML. Any
        /// LoaderSettings property not named in the initializer keeps the value a new
        /// LoaderSettings gives it, so a property added later must be listed here to survive
        /// migration.
        /// </summary>
        private static LoaderSettings MigrateSettings(LoaderSettings oldSettings, XDocument xmlDoc)
        {
            var newSettings = new LoaderSettings
            {
                IsPrivacyAllowed = oldSettings.IsPrivacyAllowed,
                TutorialShowed = oldSettings.TutorialShowed,
                OnContinueTrialShowed = oldSettings.OnContinueTrialShowed,
                HardwareSent = oldSettings.HardwareSent,
                FavoriteTools = oldSettings.FavoriteTools,
                CollapsedFilterGroups = oldSettings.CollapsedFilterGroups,
                CollapsedExtensions = oldSettings.CollapsedExtensions,
                PresetsSortSettings = oldSettings.PresetsSortSettings,
                RecentLutFiles = oldSettings.RecentLutFiles,
                RecentCropRatios = oldSettings.RecentCropRatios,
                CustomSkyTexture = oldSettings.CustomSkyTexture,
                CustomColorTransferTexture = oldSettings.CustomColorTransferTexture,
                CustomOverlayTexture = oldSettings.CustomOverlayTexture,
                AugmentedSkyTexture = oldSettings.AugmentedSkyTexture,
                RecentFilterIdentifiers = oldSettings.RecentFilterIdentifiers,
                RecentPsPluginsPathes = oldSettings.RecentPsPluginsPathes,
                FavoriteFilterIdentifiers = oldSettings.FavoriteFilterIdentifiers,
                PhotoshopPath = oldSettings.PhotoshopPath,
                LightroomPath = oldSettings.LightroomPath,
                LastRunnedAppVersion = oldSettings.LastRunnedAppVersion,
                LastSelectedPresetGroupId = oldSettings.LastSelectedPresetGroupId,
                WindowPlacementXmlBase64 = oldSettings.WindowPlacementXmlBase64,
                VisibilitySettings = oldSettings.VisibilitySettings,
                ExportParameters = oldSettings.ExportParameters,
                ExportType = oldSettings.ExportType,
                OpenFileDirPath =  oldSettings.OpenFileDirPath,
                SaveDocumentDirPath =  oldSettings.SaveDocumentDirPath,
                IsDefaultFavoriteToolsAdded =  oldSettings.IsDefaultFavoriteToolsAdded,
                NeedShowAiBgRemoval =  oldSettings.NeedShowAiBgRemoval,
                NewFeaturesDiscovered =  oldSettings.NewFeaturesDiscovered,
                LastSessionExitCode =  oldSettings.LastSessionExitCode,
                NextSessionErrorCode =  oldSettings.NextSessionErrorCode,
                BlackListCreatedVersion =  oldSettings.BlackListCreatedVersion,
                LastTechnicalAnalytics =  oldSettings.LastTechnicalAnalytics,
                LastLaunchAppVersion =  oldSettings.LastLaunchAppVersion,
                UserPresets = new ExtendedHashSet<(string, double)>(),
                FavoritePresets = new ExtendedHashSet<(string, DateTime, double)>(),
                FavoritePresetCollections = new ExtendedHashSet<(string, DateTime, double)>()
            };
            // Descendants searches the whole document, so every FavoritePresets element at any
            // depth contributes. For a FavoritePresets element holding string elements A and B,
            // the set gets (A, now, 0) and (B, now, 0).
            var favoriteElements = xmlDoc.Descendants("FavoritePresets").ToList();
            foreach (var favoriteElement in favoriteElements)
            {
                var strings = favoriteElement.Descendants("string").ToList();
                var presets = strings.Select(p => p.Value);
                foreach (var elem in presets)
                {
                    // DateTime.Now is read per item, so favorites migrated in one run can carry
                    // slightly different timestamps.
                    newSettings.FavoritePresets.Add((elem, DateTime.Now, 0));
                }
            }

            // Collections follow the same rule as favorites, each name getting the current time
            // and 0.
            var favoriteCollectionElements = xmlDoc.Descendants("FavoritePresetCollections").ToList();
            foreach (var favoriteElement in favoriteCollectionElements)
            {
                var strings = favoriteElement.Descendants("string").ToList();
                var presets = strings.Select(p => p.Value);
                foreach (var elem in presets)
                {
                    newSettings.FavoritePresetCollections.Add((elem, DateTime.Now, 0));
                }
            }

            var userElements = xmlDoc.Descendants("UserPresets").ToList();
            foreach (var favoriteElement in userElements)
            {
                var strings = favoriteElement.Descendants("string").ToList();
                var presets = strings.Select(p => p.Value);
                foreach (var elem in presets)
                {
                    // User presets carry only the name and 0, with no timestamp.
                    newSettings.UserPresets.Add((elem, 0));
                }
            }

            return newSettings;
        }
    }
}
