/*
 * Models the main user settings file, CommonSettings.xml in the application settings folder. The
 * parameterless constructor sets the defaults, and the path constructor chains to it and adds
 * where the file lives. Save writes the whole object as XML. Load deserializes a second instance
 * and copies its properties onto this one through ReadSettings, keeping the path fields.
 * CommonSettings owns one instance and calls Save after each change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Common.Files.Export;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Settings.FeaturesDiscoverability;

namespace Common.Settings
{
    [Serializable]
    public class LoaderSettings
    {
        private const string _userSettingsFilename = "CommonSettings.xml";
        /// <summary>
        /// The capacity passed to the default RecentFilterIdentifiers list, also reported by
        /// CommonSettings.RecentFiltersMaxCount.
        /// </summary>
        internal const int RecentFiltersBufferCapacity = 15;

        /// <summary>
        /// Private fields are not part of the XML, so a deserialized instance has no paths; only an
        /// instance built through the path constructor knows where the file is.
        /// </summary>
        private readonly string _userSettingsDirectory;
        private readonly string _userSettingsPath;

        public bool ShowImageInfo { get; set; }
        public bool TutorialShowed { get; set; }
        public bool OnContinueTrialShowed { get; set; }
        public bool HardwareSent { get; set; }
        public bool IsPrivacyAllowed { get; set; }
        public bool IsDefaultFavoriteToolsAdded { get; set; }
        public bool NeedShowAiBgRemoval { get; set; }
        /// <summary>
        /// Not set by the default constructor, so it stays 0 until a file supplies a value.
        /// </summary>
        public int LoadImageTasksCount { get; set; }
        public int LastSessionExitCode { get; set; }
        public int NextSessionErrorCode { get; set; }
        public string BlackListCreatedVersion { get; set; }
        public string LastLaunchAppVersion { get; set; }
        public DateTime LastTechnicalAnalytics { get; set; }
        public string PresetsSortSettings { get; set; }
        public ExportType ExportType { get; set; }

        /// <summary>
        /// Stored in "#AARRGGBB" form, with "#FF171717" as the default; CommonSettings.Init parses
        /// it into the selected brush.
        /// </summary>
        public string BackgroundColorHEX { get; set; }
        /// <summary>
        /// Tuple element names exist only at compile time. Renaming uuid, created or order
        /// therefore leaves stored data as it is, while reordering the elements changes which value
        /// each position holds.
        /// </summary>
        public ExtendedHashSet<(string uuid, DateTime created, double order)> FavoritePresets { get; set; }
        public ExtendedHashSet<(string uuid, DateTime created, double order)> FavoritePresetCollections { get; set; }
        public ExtendedHashSet<(string uuid, double order)> UserPresets { get; set; }
        public List<string> FavoriteTools { get; set; }
        public List<string> CollapsedFilterGroups { get; set; }
        public List<string> CollapsedExtensions { get; set; }
        public List<DiscoverableFeatures> NewFeaturesDiscovered { get; set; }
        public List<FilterType> LegacyFiltersSeen { get; set; }
        public List<string> RecentCropRatios { get; set; }
        public List<string> RecentLutFiles { get; set; }
        public string CustomSkyTexture { get; set; }
        public string CustomColorTransferTexture { get; set; }
        public string CustomOverlayTexture { get; set; }
        public string AugmentedSkyTexture { get; set; }
        public List<string> FavoriteFilterIdentifiers { get; set; }
        public List<string> RecentPsPluginsPathes { get; set; }
        public LimitedUniqueList<string> RecentFilterIdentifiers { get; set; }
        public string PhotoshopPath { get; set; }
        public string PsElementsPath { get; set; }
        public string LightroomPath { get; set; }
        public string LastRunnedAppVersion { get; set; }
        public int LastSelectedPresetGroupId { get; set; }
        public string DefaultWorkspaceId { get; set; }
        public string WindowPlacementXmlBase64 { get; set; }
        public string OpenFileDirPath { get; set; }
        public string SaveDocumentDirPath { get; set; }
        /// <summary>
        /// Nested objects, like the lists, are replaced wholesale by ReadSettings on load.
        /// </summary>
        public VisibilitySettings VisibilitySettings { get; set; }
        public ExportParameters ExportParameters { get; set; }

        public LoaderSettings(IPathsProvider pathProvider)
            : this()
        {
            _userSettingsDirectory = pathProvider.GetAppSettingsFolder();
            _userSettingsPath = Path.Combine(_userSettingsDirectory, _userSettingsFilename);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this value is ready when the
        /// default group id is assigned below.
        /// </summary>
        private readonly int _basicGroupPresetId = ApplicationHelper.IsAurora ? 5 : 5;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor and calls it for each instance
        /// it reads. An element missing from an older file therefore keeps the value set here, and
        /// the collections set here start empty rather than null.
        /// </summary>
        public LoaderSettings()
        {
            ShowImageInfo = true;
            TutorialShowed = false;
            OnContinueTrialShowed = false;
            HardwareSent = false;
            BlackListCreatedVersion = string.Empty;
            LastLaunchAppVersion = string.Empty;
            PresetsSortSettings = string.Empty;
            BackgroundColorHEX = BackgroundColors.DefaultHex;
            FavoritePresets = new ExtendedHashSet<(string uuid, DateTime created, double order)>();
            FavoritePresetCollections = new ExtendedHashSet<(string uuid, DateTime created, double order)>();
            UserPresets = new ExtendedHashSet<(string uuid, double order)>();
            FavoriteTools = new List<string>();
            CollapsedFilterGroups = new List<string>();
            CollapsedExtensions = new List<string>();
            NewFeaturesDiscovered = new List<DiscoverableFeatures>();
            LegacyFiltersSeen = new List<FilterType>();
            RecentCropRatios = new List<string>();
            RecentLutFiles = new List<string>();
            CustomSkyTexture = string.Empty;
            CustomColorTransferTexture = string.Empty;
            CustomOverlayTexture = string.Empty;
            AugmentedSkyTexture = string.Empty;
            FavoriteFilterIdentifiers = new List<string>();
            RecentPsPluginsPathes = new List<string>();
            RecentFilterIdentifiers = new LimitedUniqueList<string>(RecentFiltersBufferCapacity);
            PhotoshopPath = string.Empty;
            PsElementsPath = string.Empty;
            LightroomPath = string.Empty;
            OpenFileDirPath = string.Empty;
            SaveDocumentDirPath = string.Empty;
            LastRunnedAppVersion = string.Empty;
            LastSelectedPresetGroupId = _basicGroupPresetId;
            DefaultWorkspaceId = string.Empty;
            WindowPlacementXmlBase64 = string.Empty;
            VisibilitySettings = new VisibilitySettings();
            ExportParameters = new ExportParameters();
        }

        /// <summary>
        /// Overwrites the file with the full current state. Any exception is caught and dropped
        /// without logging, so callers get no sign that a write failed.
        /// </summary>
        public void Save()
        {
            try
            {
                if (!Directory.Exists(_userSettingsDirectory))
                {
                    Directory.CreateDirectory(_userSettingsDirectory);
                }

                using (var streamWriter = new StreamWriter(_userSettingsPath))
                {
                    var serializer = new XmlSerializer(typeof(LoaderSettings));
                    serializer.Serialize(streamWriter, this);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns false for a missing file and for any read or parse error, which is logged.
        /// Because ReadSettings runs only after a successful read, a false result leaves this
        /// instance's values untouched.
        /// </summary>
        public bool Load()
        {
            if (!File.Exists(_userSettingsPath))
            {
                return false;
            }

            try
            {
                using (var streamReader = new StreamReader(_userSettingsPath))
                {
                    var serializer = new XmlSerializer(typeof(LoaderSettings));
                    // The as-cast gives null for a different type. ReadSettings then throws on its
                    // first line, and the catch turns that into false.
                    ReadSettings(serializer.Deserialize(streamReader) as LoaderSettings);
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies each property by reference, so the loaded lists become this instance's. A
        /// property left out here would load as its default. Because CommonSettings.Init saves
        /// after loading, the stored value would then be overwritten.
        /// </summary>
        private void ReadSettings(LoaderSettings uiSettings)
        {
            ShowImageInfo = uiSettings.ShowImageInfo;
            TutorialShowed = uiSettings.TutorialShowed;
            OnContinueTrialShowed = uiSettings.OnContinueTrialShowed;
            HardwareSent = uiSettings.HardwareSent;
            IsPrivacyAllowed = uiSettings.IsPrivacyAllowed;
            IsDefaultFavoriteToolsAdded = uiSettings.IsDefaultFavoriteToolsAdded;
            NeedShowAiBgRemoval = uiSettings.NeedShowAiBgRemoval;
            LoadImageTasksCount = uiSettings.LoadImageTasksCount;
            LastSessionExitCode = uiSettings.LastSessionExitCode;
            NextSessionErrorCode = uiSettings.NextSessionErrorCode;
            BlackListCreatedVersion = uiSettings.BlackListCreatedVersion;
            LastLaunchAppVersion = uiSettings.LastLaunchAppVersion;
            LastTechnicalAnalytics = uiSettings.LastTechnicalAnalytics;
            PresetsSortSettings = uiSettings.PresetsSortSettings;
            ExportType = uiSettings.ExportType;
            BackgroundColorHEX = uiSettings.BackgroundColorHEX;
            FavoritePresets = uiSettings.FavoritePresets;
            FavoritePresetCollections = uiSettings.FavoritePresetCollections;
            UserPresets = uiSettings.UserPresets;
            FavoriteTools = uiSettings.FavoriteTools;
            CollapsedFilterGroups = uiSettings.CollapsedFilterGroups;
            CollapsedExtensions = uiSettings.CollapsedExtensions;
            NewFeaturesDiscovered = uiSettings.NewFeaturesDiscovered;
            LegacyFiltersSeen = uiSettings.LegacyFiltersSeen;
            RecentCropRatios = uiSettings.RecentCropRatios;
            RecentLutFiles = uiSettings.RecentLutFiles;
            CustomSkyTexture = uiSettings.CustomSkyTexture;
            CustomColorTransferTexture = uiSettings.CustomColorTransferTexture;
            CustomOverlayTexture = uiSettings.CustomOverlayTexture;
            AugmentedSkyTexture = uiSettings.AugmentedSkyTexture;
            RecentFilterIdentifiers = uiSettings.RecentFilterIdentifiers;
            RecentPsPluginsPathes = uiSettings.RecentPsPluginsPathes;
            FavoriteFilterIdentifiers = uiSettings.FavoriteFilterIdentifiers;
            PhotoshopPath = uiSettings.PhotoshopPath;
            PsElementsPath = uiSettings.PsElementsPath;
            LightroomPath = uiSettings.LightroomPath;
            LastRunnedAppVersion = uiSettings.LastRunnedAppVersion;
            LastSelectedPresetGroupId = uiSettings.LastSelectedPresetGroupId;
            DefaultWorkspaceId = uiSettings.DefaultWorkspaceId;
            WindowPlacementXmlBase64 = uiSettings.WindowPlacementXmlBase64;
            VisibilitySettings = uiSettings.VisibilitySettings;
            ExportParameters = uiSettings.ExportParameters;
            OpenFileDirPath = uiSettings.OpenFileDirPath;
            SaveDocumentDirPath = uiSettings.SaveDocumentDirPath;
        }
    }
}
