/*
 * Keeps the application's user settings in one LoaderSettings object, which is loaded from disk at
 * construction and written back as a whole file after each change. Init loads or creates the file
 * and turns the stored hex into the selected background brush. It also works out whether this is
 * the first run of a newer build and drops plug-in paths whose files are gone. Public setters and
 * the Add, Delete and Update methods change the in-memory object and then call Save, while getters
 * mostly hand out the live collections rather than copies. A background change is also published
 * through the event aggregator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using Common.Files.Export;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Settings.FeaturesDiscoverability;
using Prism.Events;
using Unity;

namespace Common.Settings
{
    public class CommonSettings : ICommonSettings
    {
        /// <summary>
        /// Used only to publish BackgroundColorChangedEvent.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        
        /// <summary>
        /// Stays null until Init parses the stored hex or SelectBackgroundColor receives a brush.
        /// </summary>
        private SolidColorBrush _selectBackground;
        /// <summary>
        /// Set once in Init and never recomputed, so calling SetLastRunnedAppVersion does not clear
        /// it during the same run.
        /// </summary>
        private bool _isFirstRunAfterUpdate;
        /// <summary>
        /// The single in-memory copy of the settings file; every Save writes all of it.
        /// </summary>
        private LoaderSettings _settings;

        public static ICommonSettings Instance
        {
            get { return _instance.Value; }
        }

        public void SelectBackgroundColor(SolidColorBrush color)
        {
            // A null brush is ignored and leaves the current selection as it is.
            if (color == null)
            {
                return;
            }

            // Colors are compared by their "#AARRGGBB" text. A different brush object with the
            // same color therefore returns here with no save and no event.
            if (_selectBackground != null)
            {
                if (_selectBackground.Color.ToString() == color.Color.ToString())
                {
                    return;
                }
            }

            _selectBackground = color;
            _settings.BackgroundColorHEX = _selectBackground.Color.ToString();
            _settings.Save();

            // The field and the file are updated before Publish, so a subscriber calling
            // GetSelectedBackgroundColor during the event already gets the new brush.
            _eventAggregator.GetEvent<BackgroundColorChangedEvent>().Publish(color);
        }

        public int RecentFiltersMaxCount
        {
            // This is the same constant, 15, that LoaderSettings passes to the default
            // RecentFilterIdentifiers list.
            get { return LoaderSettings.RecentFiltersBufferCapacity; }
        }

        /// <summary>
        /// This getter and the next three hand out the stored collections themselves, not copies,
        /// so later Add and Delete calls show up in what the caller holds.
        /// </summary>
        public IEnumerable<(string uuid, DateTime created, double order)> GetFavoritePresets()
        {
            return _settings.FavoritePresets;
        }

        public IEnumerable<(string uuid, DateTime created, double order)> GetFavoritePresetCollections()
        {
            return _settings.FavoritePresetCollections;
        }

        public IEnumerable<(string uuid, double order)> GetUserPresets()
        {
            return _settings.UserPresets;
        }

        public IReadOnlyList<string> GetFavoriteTools()
        {
            return _settings.FavoriteTools;
        }

        public int GetLastSelectedGroupPresetId()
        {
            return _settings.LastSelectedPresetGroupId;
        }

        /// <summary>
        /// The four panel setters write into the VisibilitySettings object held by _settings and
        /// then save the whole file.
        /// </summary>
        public void SetRightPanelVisibility(bool isVisible)
        {
            VisibilitySettings.RightPanelVisibility = isVisible;
            _settings.Save();
        }

        public void SetLeftPanelVisibility(bool isVisible)
        {
            VisibilitySettings.LeftPanelVisibility = isVisible;
            _settings.Save();
        }

        public void SetPresetsPanelVisibility(bool isVisible)
        {
            VisibilitySettings.PresetsPanelVisibility = isVisible;
            _settings.Save();
        }

        public void SetImageAttributesPanelVisibility(bool isVisible)
        {
            VisibilitySettings.ImageAttributesPanelVisibility = isVisible;
            _settings.Save();
        }

        /// <summary>
        /// Stamps the current local time and an order of 0.
        /// </summary>
        public void AddFavoritePreset(string uuid)
        {
            AddFavoritePreset(uuid, DateTime.Now, 0d);
        }

        /// <summary>
        /// A uuid already stored is replaced, so each uuid appears once.
        /// </summary>
        public void AddFavoritePreset(string uuid, DateTime created, double order)
        {
            RemoveByUuid(_settings.FavoritePresets, x => x.uuid == uuid);
            _settings.FavoritePresets.Add((uuid, created, order));
            _settings.Save();
        }

        public void DeleteFavoritePreset(string uuid)
        {
            RemoveByUuid(_settings.FavoritePresets, x => x.uuid == uuid);
            _settings.Save();
        }

        public void UpdateFavoritePresetOrder(string uuid, double order)
        {
            // FirstOrDefault yields a default tuple when nothing matches, and that tuple's uuid is
            // null; this is how a missing entry is detected.
            var item = _settings.FavoritePresets.FirstOrDefault(x => x.uuid == uuid);
            if (item.uuid == null)
            {
                return;
            }

            // Re-adding keeps the original created time and only swaps the order. For example,
            // ("a", t, 1.0) becomes ("a", t, 2.5) for order 2.5, and AddFavoritePreset does the
            // save.
            AddFavoritePreset(uuid, item.created, order);
        }

        public void AddFavoritePresetCollection(string uuid, DateTime created, double order)
        {
            RemoveByUuid(_settings.FavoritePresetCollections, x => x.uuid == uuid);
            _settings.FavoritePresetCollections.Add((uuid, created, order));
            _settings.Save();
        }

        public void DeleteFavoritePresetCollection(string uuid)
        {
            RemoveByUuid(_settings.FavoritePresetCollections, x => x.uuid == uuid);
            _settings.Save();
        }

        /// <summary>
        /// Uses the same remove-and-re-add as UpdateFavoritePresetOrder, keeping the stored created
        /// time.
        /// </summary>
        public void UpdatePresetCollectionFavoriteOrder(string uuid, double order)
        {
            var item = _settings.FavoritePresetCollections.FirstOrDefault(x => x.uuid == uuid);
            if (item.uuid == null)
            {
                return;
            }

            AddFavoritePresetCollection(uuid, item.created, order);
        }

        /// <summary>
        /// Any entry with the same uuid is removed first, so the uuid is stored once, with the new
        /// order.
        /// </summary>
        public void AddUserPreset(string uuid, double order)
        {
            RemoveByUuid(_settings.UserPresets, x => x.uuid == uuid);
            _settings.UserPresets.Add((uuid, order));
            _settings.Save();
        }

        public void DeleteUserPreset(string uuid)
        {
            RemoveByUuid(_settings.UserPresets, x => x.uuid == uuid);
            _settings.Save();
        }

        public void UpdateUserPresetOrder(string uuid, double order)
        {
            // All is also true for an empty set, so an unknown uuid never creates an entry here.
            if (_settings.UserPresets.All(x => x.uuid != uuid))
            {
                return;
            }

            AddUserPreset(uuid, order);
        }

        public void AddFavoriteTool(string tool)
        {
            // A duplicate returns before Save, so nothing is written.
            if (_settings.FavoriteTools.Contains(tool))
            {
                return;
            }

            _settings.FavoriteTools.Insert(0, tool);
            _settings.Save();
        }

        public void DeleteFavoriteTool(string tool)
        {
            // List.Remove drops only the first match and does nothing when the tool is absent; the
            // file is saved either way.
            _settings.FavoriteTools.Remove(tool);
            _settings.Save();
        }

        public void AddDiscoveredFeature(DiscoverableFeatures feature)
        {
            // A feature that is already recorded returns without writing the file.
            if (_settings.NewFeaturesDiscovered.Contains(feature))
            {
                return;
            }

            _settings.NewFeaturesDiscovered.Add(feature);
            _settings.Save();
        }

        public IReadOnlySet<FilterType> GetLegacyFiltersSeen()
        {
            // Returns a new set, unlike the other getters, so the result is detached from the
            // stored list.
            return new HashSet<FilterType>(_settings.LegacyFiltersSeen);
        }

        public void AddLegacyFilterSeen(FilterType filter)
        {
            if (_settings.LegacyFiltersSeen.Contains(filter))
            {
                return;
            }

            _settings.LegacyFiltersSeen.Add(filter);
            _settings.Save();
        }

        /// <summary>
        /// Removes every item the predicate accepts. ToList collects the matches first, so the
        /// collection is not modified while Where is still enumerating it.
        /// </summary>
        private static void RemoveByUuid<T>(ICollection<T> items, Func<T, bool> match)
        {
            foreach (var item in items.Where(match).ToList())
            {
                items.Remove(item);
            }
        }

        public string GetCustomSkyTexture()
        {
            return _settings.CustomSkyTexture;
        }

        public void SetCustomSkyTexture(string pathToFile)
        {
            _settings.CustomSkyTexture = pathToFile;

            _settings.Save();
        }

        public IEnumerable<string> GetRecentLutFiles()
        {
            return _settings.RecentLutFiles;
        }

        /// <summary>
        /// Each path is moved to the front in turn, so the last one in the list ends up first:
        /// adding [a, b] to an empty list gives [b, a]. The file is saved once, after all paths.
        /// </summary>
        public void AddRecentLutFiles(List<string> pathsToFile)
        {
            pathsToFile.ForEach(AddLutFiles);

            _settings.Save();
        }

        public void AddRecentLutFiles(string pathToFile)
        {
            AddLutFiles(pathToFile);

            _settings.Save();
        }

        /// <summary>
        /// Moves an existing path to the front instead of duplicating it, then trims the list to 5
        /// entries. Adding f to [a, b, c, d, e] gives [f, a, b, c, d, e], and RemoveRange(5, 1)
        /// drops e.
        /// </summary>
        private void AddLutFiles(string pathToFile)
        {
            if (_settings.RecentLutFiles.Contains(pathToFile))
            {
                _settings.RecentLutFiles.Remove(pathToFile);
            }

            _settings.RecentLutFiles.Insert(0, pathToFile);
            if (_settings.RecentLutFiles.Count > 5)
            {
                _settings.RecentLutFiles.RemoveRange(5, _settings.RecentLutFiles.Count - 5);
            }
        }

        public IEnumerable<string> GetRecentFilterIdentifiers()
        {
            return _settings.RecentFilterIdentifiers;
        }

        public IEnumerable<string> GetFavoriteFilterIdentifiers()
        {
            return _settings.FavoriteFilterIdentifiers;
        }

        public IEnumerable<string> GetRecentPsPluginsPathes()
        {
            return _settings.RecentPsPluginsPathes;
        }

        /// <summary>
        /// A repeated path is moved to the front. This list is not trimmed here, but Init drops
        /// entries whose file no longer exists.
        /// </summary>
        public void AddRecentPsPluginsPathes(string pluginPath)
        {
            if (_settings.RecentPsPluginsPathes.Contains(pluginPath))
            {
                _settings.RecentPsPluginsPathes.Remove(pluginPath);
            }
            _settings.RecentPsPluginsPathes.Insert(0, pluginPath);

            _settings.Save();
        }

        public void AddRecentFilterIdentifiers(string filterIdentifier)
        {
            // No check happens here; any limit or de-duplication is left to the LimitedUniqueList
            // type.
            _settings.RecentFilterIdentifiers.Insert(0, filterIdentifier);

            _settings.Save();
        }

        public void AddFavoriteFilterIdentifiers(string filterIdentifier)
        {
            // Appends without a Contains check, so the same identifier can be stored twice;
            // DeleteFavoriteFilterIdentifiers then removes one copy per call.
            _settings.FavoriteFilterIdentifiers.Add(filterIdentifier);

            _settings.Save();
        }

        public void DeleteFavoriteFilterIdentifiers(string filterIdentifier)
        {
            // An absent identifier returns without saving.
            if (!_settings.FavoriteFilterIdentifiers.Contains(filterIdentifier))
            {
                return;
            }
            _settings.FavoriteFilterIdentifiers.Remove(filterIdentifier);

            _settings.Save();
        }

        /// <summary>
        /// May be null; see _selectBackground.
        /// </summary>
        public SolidColorBrush GetSelectedBackgroundColor()
        {
            return _selectBackground;
        }

        /// <summary>
        /// Each setter below stores the value and saves the whole file at once, so setting several
        /// properties in a row writes the file once per property.
        /// </summary>
        public bool OnContinueTrialShowed
        {
            get { return _settings.OnContinueTrialShowed; }
            set
            {
                _settings.OnContinueTrialShowed = value;
                _settings.Save();
            }
        }

        public bool HardwareSent
        {
            get { return _settings.HardwareSent; }
            set
            {
                _settings.HardwareSent = value;
                _settings.Save();
            }
        }

        public bool ShowImageInfo
        {
            get { return _settings.ShowImageInfo; }
            set
            {
                _settings.ShowImageInfo = value;
                _settings.Save();
            }
        }

        public bool IsDefaultFavoriteToolsAdded
        {
            get { return _settings.IsDefaultFavoriteToolsAdded; }
            set
            {
                _settings.IsDefaultFavoriteToolsAdded = value;
                _settings.Save();
            }
        }

        /// <summary>
        /// Read-only here. The value comes from the file, or is 0 when the file never stored one.
        /// </summary>
        public int LoadImageTasksCount
        {
            get { return _settings.LoadImageTasksCount; }
        }

        public bool TutorialShowed
        {
            get { return _settings.TutorialShowed; }
            set
            {
                _settings.TutorialShowed = value;
                _settings.Save();
            }
        }

        /// <summary>
        /// This is the live object. Setting its properties directly changes memory only, while the
        /// Set...PanelVisibility methods also save.
        /// </summary>
        public VisibilitySettings VisibilitySettings
        {
            get { return _settings.VisibilitySettings; }
        }

        public ExportParameters ExportParameters
        {
            get { return _settings.ExportParameters; }
        }

        /// <summary>
        /// Keeps the caller's object by reference. Later changes the caller makes to it therefore
        /// alter the in-memory settings and reach disk on the next Save.
        /// </summary>
        public void SaveExportParameters(ExportParameters exportParameters)
        {
            _settings.ExportParameters = exportParameters;
            _settings.ExportParameters.ExportFilePath = exportParameters.ExportFilePath;

            _settings.Save();
        }

        public string PhotoshopPath
        {
            get { return _settings.PhotoshopPath; }
            set
            {
                _settings.PhotoshopPath = value;
                _settings.Save();
            }
        }

        public string PsElementsPath
        {
            get { return _settings.PsElementsPath; }
            set
            {
                _settings.PsElementsPath = value;
                _settings.Save();
            }
        }

        public string LightroomPath
        {
            get { return _settings.LightroomPath; }
            set
            {
                _settings.LightroomPath = value;
                _settings.Save();
            }
        }

        public string OpenFileDirPath
        {
            get { return _settings.OpenFileDirPath; }
            set
            {
                _settings.OpenFileDirPath = value;
                _settings.Save();
            }
        }

        public string SaveDocumentDirPath
        {
            get { return _settings.SaveDocumentDirPath; }
            set
            {
                _settings.SaveDocumentDirPath = value;
                _settings.Save();
            }
        }

        public bool IsFirstRunAfterUpdate
        {
            get { return _isFirstRunAfterUpdate; }
        }

        public string DefaultWorkspaceId
        {
            get { return _settings.DefaultWorkspaceId; }
            set
            {
                _settings.DefaultWorkspaceId = value;
                _settings.Save();
            }
        }

        public string WindowPlacementXmlBase64
        {
            get { return _settings.WindowPlacementXmlBase64; }
            set
            {
                _settings.WindowPlacementXmlBase64 = value;
                _settings.Save();
            }
        }

        public void SetLastRunnedAppVersion()
        {
            _settings.LastRunnedAppVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            _settings.Save();
        }

        public void SetLastSelectedGroupPresetId(int groupId)
        {
            _settings.LastSelectedPresetGroupId = groupId;
            _settings.Save();
        }

        public string GetAugmentedSkyTexture()
        {
            return _settings.AugmentedSkyTexture;
        }

        public void SetAugmentedSkyTexture(string pathToFile)
        {
            _settings.AugmentedSkyTexture = pathToFile;
            _settings.Save();
        }

        /// <summary>
        /// Init runs inside the constructor, so the file is read, and possibly written, as soon as
        /// this object is built.
        /// </summary>
        public CommonSettings(IPathsProvider pathsProvider, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            Init(pathsProvider);
        }

        private void Init(IPathsProvider pathsProvider)
        {
            // Load fails when the file is missing or unreadable. Saving then writes the
            // constructor defaults, which creates the file on a first start and replaces an
            // unreadable one.
            _settings = new LoaderSettings(pathsProvider);
            if (!_settings.Load())
            {
                _settings.Save();
            }

            // The stored hex, "#FF171717" unless changed, is parsed back into the selected brush.
            object color = ColorConverter.ConvertFromString(_settings.BackgroundColorHEX);
            if (color != null)
            {
                _selectBackground = new SolidColorBrush((Color)color);
            }

            Version lastRunnedVersion = new Version();
            _isFirstRunAfterUpdate = string.IsNullOrEmpty(_settings.LastRunnedAppVersion) ||
                                     !Version.TryParse(_settings.LastRunnedAppVersion, out lastRunnedVersion) ||
                                     lastRunnedVersion.CompareTo(Assembly.GetEntryAssembly().GetName().Version) < 0;

            // ToList snapshots the missing paths before removal, so the list does not change while
            // Where enumerates it.
            foreach (var file in _settings.RecentPsPluginsPathes.Where(file => !File.Exists(file)).ToList())
            {
                _settings.RecentPsPluginsPathes.Remove(file);
            }

            // Saves unconditionally, so the pruned plug-in paths are written back.
            _settings.Save();
        }

        /// <summary>
        /// Resolved from IOContainer on the first read of Instance and then cached. Lazy's default
        /// mode lets only one thread run the factory.
        /// </summary>
        private static readonly Lazy<ICommonSettings> _instance = new Lazy<ICommonSettings>(() => IOContainer.Instance.Resolve<ICommonSettings>());
    }
}
