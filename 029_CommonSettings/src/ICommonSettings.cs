/*
 * Declares the settings contract that CommonSettings implements over a file-backed store. Flags
 * and paths are properties, and lists of presets, tools, filters and files are read through Get
 * methods and changed through Add, Delete, Update and Set methods. In CommonSettings each change
 * is saved at once, and IsFirstRunAfterUpdate is fixed when the object is built.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Common.Files.Export;
using Common.Infrastructure.Enums;
using Common.Settings.FeaturesDiscoverability;

namespace Common.Settings
{
    public interface ICommonSettings
    {
        void SelectBackgroundColor(SolidColorBrush color);
        /// <summary>
        /// The capacity used for recent filter identifiers, 15 in CommonSettings.
        /// </summary>
        int RecentFiltersMaxCount { get; }
        bool OnContinueTrialShowed { get; set; }
        bool HardwareSent { get; set; }
        bool ShowImageInfo { get; set; }
        bool IsDefaultFavoriteToolsAdded { get; set; }
        int LoadImageTasksCount { get; }
        bool TutorialShowed { get; set; }
        VisibilitySettings VisibilitySettings { get; }
        ExportParameters ExportParameters { get; }
        string PhotoshopPath { get; set; }
        string PsElementsPath { get; set; }
        string LightroomPath { get; set; }
        string OpenFileDirPath { get; set; }
        string SaveDocumentDirPath { get; set; }
        /// <summary>
        /// Computed once at start-up; SetLastRunnedAppVersion does not change it until the next
        /// run.
        /// </summary>
        bool IsFirstRunAfterUpdate { get; }
        string DefaultWorkspaceId { get; set; }
        string WindowPlacementXmlBase64 { get; set; }

        /// <summary>
        /// Each tuple carries a preset uuid, a creation time and a sort order, and each uuid is
        /// stored once.
        /// </summary>
        IEnumerable<(string uuid, DateTime created, double order)> GetFavoritePresets();
        IEnumerable<(string uuid, DateTime created, double order)> GetFavoritePresetCollections();
        IEnumerable<(string uuid, double order)> GetUserPresets();
        IReadOnlyList<string> GetFavoriteTools();
        int GetLastSelectedGroupPresetId();
        void SetRightPanelVisibility(bool isVisible);
        void SetLeftPanelVisibility(bool isVisible);
        void SetPresetsPanelVisibility(bool isVisible);
        void SetImageAttributesPanelVisibility(bool isVisible);
        /// <summary>
        /// This overload stamps the current time and an order of 0.
        /// </summary>
        void AddFavoritePreset(string uuid);
        void DeleteFavoritePreset(string uuid);
        void AddFavoritePreset(string uuid, DateTime created, double order);
        /// <summary>
        /// Unknown uuids are ignored; an existing entry keeps its created time and takes the new
        /// order.
        /// </summary>
        void UpdateFavoritePresetOrder(string uuid, double order);
        void AddFavoritePresetCollection(string uuid, DateTime created, double order);
        void DeleteFavoritePresetCollection(string uuid);
        void UpdatePresetCollectionFavoriteOrder(string uuid, double order);
        void AddUserPreset(string uuid, double order);
        void DeleteUserPreset(string uuid);
        /// <summary>
        /// Ignores uuids that are not stored.
        /// </summary>
        void UpdateUserPresetOrder(string uuid, double order);
        /// <summary>
        /// New tools go to the front; a tool already in the list is not added again.
        /// </summary>
        void AddFavoriteTool(string tool);
        void DeleteFavoriteTool(string tool);
        void AddDiscoveredFeature(DiscoverableFeatures feature);
        /// <summary>
        /// CommonSettings returns a new set on each call, detached from the stored list;
        /// AddLegacyFilterSeen is the way to record one.
        /// </summary>
        IReadOnlySet<FilterType> GetLegacyFiltersSeen();
        void AddLegacyFilterSeen(FilterType filter);
        string GetCustomSkyTexture();
        void SetCustomSkyTexture(string pathToFile);
        IEnumerable<string> GetRecentLutFiles();
        /// <summary>
        /// Paths are moved to the front one by one, leaving the last given path first and at most
        /// five entries.
        /// </summary>
        void AddRecentLutFiles(List<string> pathsToFile);
        void AddRecentLutFiles(string pathToFile);
        IEnumerable<string> GetRecentFilterIdentifiers();
        IEnumerable<string> GetFavoriteFilterIdentifiers();
        IEnumerable<string> GetRecentPsPluginsPathes();
        void AddRecentPsPluginsPathes(string pluginPath);
        void AddRecentFilterIdentifiers(string filterIdentifier);
        void AddFavoriteFilterIdentifiers(string filterIdentifier);
        void DeleteFavoriteFilterIdentifiers(string filterIdentifier);
        /// <summary>
        /// Can be null before any color has been loaded or selected.
        /// </summary>
        SolidColorBrush GetSelectedBackgroundColor();
        void SaveExportParameters(ExportParameters exportParameters);
        void SetLastRunnedAppVersion();
        void SetLastSelectedGroupPresetId(int groupId);
        string GetAugmentedSkyTexture();
        void SetAugmentedSkyTexture(string pathToFile);
    }
}
