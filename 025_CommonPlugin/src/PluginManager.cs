/*
 * Decides which host plug-in, if any, started the program, and records what the host passed in:
 * the image, the result path, an optional preset id and, for .psb files, a smart object document.
 * Until Initialize succeeds, these properties stay unset and IsPluginMode is false. It also lists
 * .8bf filters from the PsPlugins folder, from the host plug-in folders and from the recent list
 * in settings, and reads and writes single-frame TIFF files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Plugin.Models;
using Common.Plugin.Plugins;
using Common.Settings;
using Unity;

namespace Common.Plugin
{
    /// <summary>
    /// Holds the host plug-ins, finds the one named by the start arguments and keeps the extra
    /// Photoshop filters (.8bf) the user can run on an image.
    /// </summary>
    public class PluginManager : IPluginManager
    {
        private const string ExtraPluginsFolderName = "PsPlugins";
        private const string PresetUuidArgument = "-PresetUuid";

        /// <summary>
        /// Resolved from the container on the first access of Instance and then cached; a manager
        /// constructed directly is a separate object.
        /// </summary>
        private static readonly Lazy<IPluginManager> _instance = new Lazy<IPluginManager>(() => IOContainer.Instance.Resolve<IPluginManager>());

        private readonly ICommonSettings _settings;
        private readonly List<IPlugin> _plugins;
        private readonly PhotoshopPlugin _photoshopPlugin;
        private IPlugin _currentPlugin;

        public static IPluginManager Instance => _instance.Value;

        public PluginManager(IPathsProvider pathsProvider, IApplicationInfo applicationInfo, ICommonSettings settings, RegistryHelper registryHelper)
        {
            _settings = settings;
            _photoshopPlugin = new PhotoshopPlugin(registryHelper, applicationInfo, settings);
            // This list order is the order Initialize tries the plug-ins, so when arguments fit
            // more than one, the earlier entry wins.
            _plugins = new List<IPlugin>
            {
                _photoshopPlugin,
                new LightroomPlugin(pathsProvider, applicationInfo, settings),
                new PsElementsPlugin(registryHelper, applicationInfo, settings)
            };
        }

        public event EventHandler<bool> PluginStateChanged;

        public string PsExtension => ".8bf";

        public bool IsPluginMode => _currentPlugin != null;

        public bool IsSmartObjectMode => !string.IsNullOrEmpty(SmartObjectDocumentPath);

        public bool IsExportToExtraPsPluginScheduled { get; set; }

        public string LastSelectedExtraPsPluginTitle { get; set; }

        public string LastSelectedExtraPsPluginPath { get; set; }

        public string ResultPath { get; private set; }

        public string PresetUuid { get; private set; }

        public string OriginalImagePath { get; private set; }

        public string OriginalImageName { get; private set; }

        public string SmartObjectDocumentPath { get; private set; }

        public bool DisplayDialog => !IsPluginMode;

        /// <summary>
        /// The first plug-in that recognises the arguments becomes current; the first existing
        /// file among the arguments is the image handed over by the host.
        /// </summary>
        public void Initialize(string[] arguments)
        {
            var args = (arguments ?? Array.Empty<string>()).ToList();
            // FirstOrDefault stops at the first plug-in whose Initialize returns true, so later
            // plug-ins never see the arguments once one has claimed them.
            _currentPlugin = _plugins.FirstOrDefault(p => p.Initialize(args));
            if (_currentPlugin == null)
            {
                return;
            }

            ResultPath = _currentPlugin.GetResultPath(args);
            // The first argument naming an existing file is taken as the image, wherever it sits.
            // If none exists, OriginalImagePath is null and OriginalImageName is empty.
            OriginalImagePath = args.FirstOrDefault(File.Exists);
            OriginalImageName = string.IsNullOrEmpty(OriginalImagePath) ? string.Empty : Path.GetFileName(OriginalImagePath);
            // GetExtension gives null for a null path, so a missing image skips this check. A .psb
            // image, in any letter case, turns on smart object mode.
            if (string.Equals(Path.GetExtension(OriginalImagePath), ".psb", StringComparison.OrdinalIgnoreCase))
            {
                SmartObjectDocumentPath = OriginalImagePath;
            }

            var presetIndex = args.IndexOf(PresetUuidArgument);
            // For example, the arguments image.tif -PresetUuid abc give abc, while a trailing
            // -PresetUuid with nothing after it gives an empty string.
            PresetUuid = presetIndex >= 0 && presetIndex + 1 < args.Count ? args[presetIndex + 1] : string.Empty;

            // Raised only on success and always with true; the early return above raises nothing.
            PluginStateChanged?.Invoke(this, true);
        }

        public void ImportImage(string fullFilePath)
        {
            _currentPlugin?.ImportImage(fullFilePath);
        }

        public IEnumerable<IPlugin> GetPluginCollection()
        {
            return _plugins;
        }

        public bool IsCanCrop()
        {
            // With no current plug-in, cropping is allowed; otherwise the plug-in decides.
            return _currentPlugin?.IsCanCrop ?? true;
        }

        /// <summary>
        /// Reinstalls each installed plug-in whose files differ from the shipped ones.
        /// </summary>
        public void CheckPluginsUpdate()
        {
            foreach (var plugin in _plugins.Where(p => p.CanUpdate()))
            {
                try
                {
                    // Each reinstall is isolated: an exception is logged and the loop moves on to
                    // the next plug-in.
                    plugin.Install();
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Filters shipped with the program.
        /// </summary>
        public IList<string> GetExtraPsPluginsPrimary()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ExtraPluginsFolderName);
            return FindPlugins(new[] { folder });
        }

        /// <summary>
        /// Filters installed in the host's plug-in folders.
        /// </summary>
        public IList<string> GetExtraPsPluginsSecondary()
        {
            // A null folder list from the host plug-in is treated as no folders.
            return FindPlugins(_photoshopPlugin.PluginsPathes ?? new List<string>());
        }

        public IList<string> GetExtraPsPluginsRecent()
        {
            // Entries whose files no longer exist are filtered out on each call but stay in
            // settings.
            return _settings.GetRecentPsPluginsPathes().Where(File.Exists).ToList();
        }

        /// <summary>
        /// True when the named filter should be shipped but is missing; the caller then stops.
        /// </summary>
        public bool HandleNotInstalledPrimaryPlugin(string pluginTitle)
        {
            if (string.IsNullOrEmpty(pluginTitle))
            {
                return false;
            }

            var primary = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ExtraPluginsFolderName, pluginTitle + PsExtension);
            // The title is compared, ignoring case, with the names of .8bf files found under
            // PsPlugins and its subfolders.
            var isShippedTitle = GetExtraPsPluginsPrimary().Any(p => string.Equals(Path.GetFileNameWithoutExtension(p), pluginTitle, StringComparison.OrdinalIgnoreCase));
            if (isShippedTitle && !File.Exists(primary))
            {
                Log.Warning("Extra plugin is not installed: " + pluginTitle);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stand-in: a .8bf filter is outside code run by a host program (Photoshop's filter host),
        /// which this build does not have. It only remembers the filter as recent; no image comes back.
        /// </summary>
        public BitmapFrame ApplyExtraPsPlugin(BitmapFrame image, string resultPath, string pluginTitle, string pluginPath)
        {
            LastSelectedExtraPsPluginTitle = pluginTitle;
            LastSelectedExtraPsPluginPath = pluginPath;
            // Only filters that exist on disk enter the recent list; the title and path are
            // remembered either way.
            if (!string.IsNullOrEmpty(pluginPath) && File.Exists(pluginPath))
            {
                _settings.AddRecentPsPluginsPathes(pluginPath);
            }

            Log.Warning("No filter host is available to run " + pluginPath);
            return null;
        }

        public BitmapFrame GetTiffBitmapFrame(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }

            using (var stream = File.OpenRead(path))
            {
                // OnLoad reads all pixels before the stream closes at the end of the using block,
                // so the returned frame stays usable. Only the first frame of a multi-page file is
                // returned.
                var decoder = new TiffBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                return decoder.Frames.FirstOrDefault();
            }
        }

        public void SaveTiffBitmapFrame(BitmapFrame imageTiff, string path)
        {
            var encoder = new TiffBitmapEncoder();
            encoder.Frames.Add(imageTiff);
            using (var stream = File.Create(path))
            {
                encoder.Save(stream);
            }
        }

        private IList<string> FindPlugins(IEnumerable<string> folders)
        {
            // Searches each existing folder recursively and skips missing ones; a file reached
            // twice, compared without case, is listed once.
            return folders.Where(Directory.Exists)
                .SelectMany(f => Directory.GetFiles(f, "*" + PsExtension, SearchOption.AllDirectories))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }
    }
}
