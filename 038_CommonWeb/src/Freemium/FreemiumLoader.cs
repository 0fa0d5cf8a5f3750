/*
 * Keeps per-feature and per-tool free-use counts in an encrypted JSON file under the application
 * data folder and mirrors them in Info. CreateFreemiumSettings writes a fresh file from a
 * FreemiumCountInfo. ReadConfig loads that file into Info and tops up missing tool entries. The
 * two decrement methods lower counts in Info and save the whole object in the background. Info
 * stays null until ReadConfig succeeds, and until then both decrement methods do nothing.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Files.Helpers;
using Common.Settings.Freemium;
using System;
using System.Collections.Generic;
using Common.Web.Constants;
using Common.Web.DataModels.Freemium;
using Common.Web.Interfaces;
using Newtonsoft.Json;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;

namespace Common.Web.Freemium
{
    public class FreemiumLoader : IFreemiumLoader
    {
        /// <summary>
        /// Assigned only in ReadConfig; both decrement methods check it and do nothing while it is
        /// null.
        /// </summary>
        public FreemiumItemsSettings Info { get; private set; }
        private const string ConfigFileName = "FreemiumSettings.bin";

        private readonly IPathsProvider _pathsProvider;
        private readonly IFileSystem _fileSystem;
        private readonly string _path;
        /// <summary>
        /// Set only by CreateFreemiumSettings, and ReadConfig adds missing tool entries only when
        /// it is non-null, so new tools appear only if CreateFreemiumSettings ran first on the same
        /// instance.
        /// </summary>
        private FreemiumCountInfo _countInfo;


        public FreemiumLoader(IPathsProvider pathsProvider, IFileSystem fileSystem)
        {
            _pathsProvider = pathsProvider;
            _fileSystem = fileSystem;
            // Resolved once, as the system app-data folder, then the application's folder name,
            // then the file name.
            _path = Path.Combine(_pathsProvider.GetSystemAppDataFolderPath(), _pathsProvider.GetApplicationDataFolderName(), ConfigFileName);
        }

        public async Task ReadConfig()
        {
            FreemiumItemsSettings config = null;
            // A missing file, empty text or a deserialized null leaves Info as it was; no
            // exception from reading, decrypting or parsing is caught here.
            if (IsConfigExists())
            {
                var encrDisc = await File.ReadAllTextAsync(_path).FreeContext();
                if (encrDisc.HasText())
                {
                    var descr = CryptHelper.Decrypt(encrDisc, SpecialConsts.MD5HashKey);
                    config = JsonConvert.DeserializeObject<FreemiumItemsSettings>(descr);
                }
            }

            if (config != null)
            {
                Info = config;
                // Info and config are the same object at this point, so additions made during the
                // update change Info directly before it is saved.
                await UpdateConfigWithNewFeatures(config);
            }
        }

        public async Task CreateFreemiumSettings(int status, FreemiumCountInfo data)
        {
            _countInfo = data;
            // Status 1 always rewrites the file, status 2 writes only when no file exists yet, and
            // any other status just stores data. Info is not touched, so in-memory counts change
            // only when ReadConfig reads the file again.
            if (status == 1 || (!IsConfigExists() && status == 2))
            {
                var settings = new FreemiumItemsSettings
                {
                    Tools = new List<FreemiumToolItem>()
                };

                // Every member except None gets an entry, all with the same count; e.g. three
                // non-None members and data.Tools = 5 give three entries of 5.
                foreach (FreemiumTools tool in Enum.GetValues(typeof(FreemiumTools)))
                {
                    if (tool != FreemiumTools.None)
                        settings.Tools.Add(new FreemiumToolItem { Name = tool.ToString(), Count = data.Tools });
                }

                settings.Presets = data.Presets;
                settings.Images = data.Images;
                settings.SceneSwap = data.SceneSwap;
                settings.SceneExpand = data.SceneExpand;
                settings.GenErase = data.GenErase;
                settings.SupersharpAI = data.SupersharpAI;
                settings.Noiseless = data.Noiseless;
                settings.MagicLightAI = data.MagicLightAI;
                settings.HDRMerge = data.HDRMerge;
                settings.FocusStacking = data.FocusStacking;
                settings.UpscaleAI = data.UpscaleAI;
                settings.PhotoRestoration = data.PhotoRestoration;
                settings.PanoramaStitching = data.PanoramaStitching;
                settings.CompositionAI = data.CompositionAI;
                settings.PortraitBackground = data.PortraitBackground;
                settings.BackgroundRemovalAI = data.BackgroundRemovalAI;

                var res = JsonConvert.SerializeObject(settings);
                await WriteConfigFileAsync(res, _path);
            }
        }

        public void ChangeRemainingAttemptsForTools(FreemiumTools tool)
        {
            if (Info != null)
            {
                // Matches by exact, case-sensitive equality with the enum member's ToString(); if
                // no entry matches, nothing changes but the file is still rewritten.
                var item = Info.Tools.FirstOrDefault(x => x.Name == tool.ToString());
                if (item != null)
                    item.Count -= 1;
                // Not awaited, so the caller continues before the write ends; write failures are
                // logged in WriteConfigFileAsync, not thrown.
                UpdateFreemiumSettings().DontAwait();
            }
        }

        /// <summary>
        /// attempts applies only to Images; every other feature drops by exactly
        /// one, and unlisted features change nothing but still trigger a save.
        /// </summary>
        public void ChangeRemainingAttempts(FreemiumFeatures feature, int attempts = 1)
        {
            if (Info != null)
            {
                switch (feature)
                {
                    case FreemiumFeatures.Presets:
                        Info.Presets--;
                        break;
                    case FreemiumFeatures.CompositionAI:
                        Info.CompositionAI--;
                        break;
                    case FreemiumFeatures.PortraitBackground:
                        Info.PortraitBackground--;
                        break;
                    case FreemiumFeatures.BackgroundRemovalAI:
                        Info.BackgroundRemovalAI--;
                        break;
                    case FreemiumFeatures.GenErase:
                        Info.GenErase--;
                        break;
                    case FreemiumFeatures.GenSwap:
                        Info.SceneSwap--;
                        break;
                    case FreemiumFeatures.GenExpand:
                        Info.SceneExpand--;
                        break;
                    case FreemiumFeatures.HDRMerge:
                        Info.HDRMerge--;
                        break;
                    case FreemiumFeatures.FocusStacking:
                        Info.FocusStacking--;
                        break;
                    case FreemiumFeatures.UpscaleAI:
                        Info.UpscaleAI--;
                        break;
                    case FreemiumFeatures.PhotoRestoration:
                        Info.PhotoRestoration--;
                        break;
                    case FreemiumFeatures.PanoramaStitching:
                        Info.PanoramaStitching--;
                        break;
                    case FreemiumFeatures.Images:
                        Info.Images -= attempts;//need because in filter can be applied more than to 1 image
                        break;
                }

                UpdateFreemiumSettings().DontAwait();
            }
        }

        public async Task UpdateFreemiumSettings()
        {
            // Within this class it runs only once Info is set, so the file receives the current
            // in-memory counts.
            var res = JsonConvert.SerializeObject(Info);
            await WriteConfigFileAsync(res, _path);
        }

        private async Task WriteConfigFileAsync(string configData, string configPath)
        {
            try
            {
                // Encryption is inside the try as well, so a failure in either step is only logged
                // and the caller sees a completed task.
                var encr = CryptHelper.Encrypt(configData, SpecialConsts.MD5HashKey);
                await File.WriteAllTextAsync(configPath, encr);
            }
            catch (Exception e)
            {
                Log.Info($"Error while writing file {configPath}. {e.Message}");
            }
        }

        private bool IsConfigExists()
        {
            return File.Exists(_path);
        }

        private async Task UpdateConfigWithNewFeatures(FreemiumItemsSettings config)
        {
            var names = Enum.GetNames(typeof(FreemiumTools));
            // Compares counts only: absent names are searched for only when the stored list length
            // differs from the number of enum names. E.g. 4 stored entries against 6 names adds
            // the 2 absent names, each with _countInfo.Tools, and then saves.
            if (_countInfo != null && config.Tools.Count != names.Length)
            {
                foreach (var item in names)
                {
                    if (!Info.Tools.Any(x => x.Name == item))
                    {
                        Info.Tools.Add(new FreemiumToolItem { Name = item, Count = _countInfo.Tools });
                    }
                }

                await UpdateFreemiumSettings();
            }
        }
    }
}
