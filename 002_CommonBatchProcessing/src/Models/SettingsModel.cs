/*
 * Loads, saves, deletes and lists batch settings as XML files under the app settings folder in
 * "Data/Batch Processing". It writes the result into the shared BatchData. The constructor
 * restores the last-used settings, from a "Default" subfolder, or falls back to built-in defaults.
 * Mail and web presets start from the defaults and then override a few values.
 */
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Models.Base;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Logics.Loggers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels;

namespace Common.BatchProcessing.Models
{
    public class SettingsModel : BatchBaseModel
    {
        /// <summary>
        /// Set to true only after last-used settings load; nothing here sets it back to false.
        /// </summary>
        public bool IsLastUsedAvaliable { get; set; }

        private readonly string _extension = ".xml";
        private readonly string _defaultsDir = "Default";
        private readonly string _lastUsed = "last_used";
        private readonly string _settingsDirectory;

        /// <summary>
        /// Settings are loaded during construction, so _data must already carry BracketSettings,
        /// which ReadSettings and SetDefaultSettings read.
        /// </summary>
        public SettingsModel(BatchData data, string appSettingsFolder) : base(data)
        {
            _settingsDirectory = Path.Combine(appSettingsFolder, "Data", "Batch Processing");

            SetLastUsedSettings();
        }

        /// <summary>
        /// GetPathForFileName runs here and again inside ReadSettings. SaveLastUsedSettings does
        /// the same through SaveSettings, so loading and saving resolve the last-used file name the
        /// same way. On success the export directory is checked; otherwise the defaults replace the
        /// settings.
        /// </summary>
        public void SetLastUsedSettings()
        {
            var path = GetPathForFileName(Path.Combine(_defaultsDir, _lastUsed));

            if (ReadSettings(path, true))
            {
                CheckAndCreateDirectory();

                return;
            }

            SetDefaultSettings();
        }

        /// <summary>
        /// The Default subfolder is created here because SaveSettings creates only the top settings
        /// directory.
        /// </summary>
        public void SaveLastUsedSettings()
        {
            if (!Directory.Exists(Path.Combine(_settingsDirectory, _defaultsDir)))
            {
                Directory.CreateDirectory(Path.Combine(_settingsDirectory, _defaultsDir));
            }

            var path = GetPathForFileName(Path.Combine(_defaultsDir, _lastUsed));

            SaveSettings(path);
        }

        /// <summary>
        /// Returns null, not an empty sequence, when the settings directory does not exist. Only
        /// the top directory is searched, so the last-used file under Default is not listed.
        /// </summary>
        public IEnumerable<SettingsPresetData> GetSettingsFiles()
        {
            if (!Directory.Exists(_settingsDirectory))
            {
                return null;
            }

            return Directory.GetFiles(_settingsDirectory, "*" + _extension, SearchOption.TopDirectoryOnly)
                            .Select(f => new SettingsPresetData { Name = Path.GetFileNameWithoutExtension(f), Exist = true });
        }

        /// <summary>
        /// The file name is relative to the settings directory and has no extension. Any failure
        /// while reading or deserializing returns false, and _data.Settings is left as it was,
        /// because it is assigned only after the HDR fields are set.
        /// </summary>
        public bool ReadSettings(string fileName, bool lastUsed = false)
        {
            var settings = new BatchSettings();
            var path = GetPathForFileName(fileName);

            if (!File.Exists(path))
            {
                return false;
            }

            try
            {
                settings = EncodingHelper.FromXmlString<BatchSettings>(File.ReadAllText(path));

                // These two HDR values are never taken from the file: bracketing follows the
                // current batch, and single-image HDR is forced on.
                settings.HDRSettings.IsBracketed = _data.BracketSettings.IsBracketed;
                settings.HDRSettings.SingleImageHDR = true;

                _data.Settings = settings;

                if (lastUsed)
                {
                    IsLastUsedAvaliable = true;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Source path of the first image in the first bracket.
        /// </summary>
        public string GetFirstFileName()
        {
            return _data.Brackets.FirstOrDefault()
                                 .Images.FirstOrDefault()
                                 .FullName;
        }

        /// <summary>
        /// A missing file is ignored; a failed delete is logged as a warning and not rethrown.
        /// </summary>
        public void DeleteSettings(string fileName)
        {
            var path = GetPathForFileName(fileName);

            if (!File.Exists(path))
            {
                return;
            }

            try
            {
                File.Delete(path);
            }
            catch (Exception exception)
            {
                Log.Warning(exception);
            }
        }

        /// <summary>
        /// Returns false instead of throwing on any directory, serialization or write failure; an
        /// existing file with the same name is replaced.
        /// </summary>
        public bool SaveSettings(string fileName)
        {
            try
            {
                if (!Directory.Exists(_settingsDirectory))
                {
                    Directory.CreateDirectory(_settingsDirectory);
                }

                var xml = EncodingHelper.ToXmlString(_data.Settings);

                File.WriteAllText(GetPathForFileName(fileName), xml);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Export quality 70 becomes 76 in the export parameters (70 × 0.8 + 20), with output
        /// fitted to 500×400.
        /// </summary>
        public void SetMailSettings()
        {
            SetDefaultSettings();

            _data.Settings.NamingSettings.LetterCase = NamingLetterCase.LowerCase;
            _data.Settings.ExportSettings.Quality = 70;
            _data.Settings.ResizeSettings.Width = 500;
            _data.Settings.ResizeSettings.Height = 400;
            _data.Settings.ResizeSettings.ResizeType = Infrastructure.DataModels.Export.Enums.ResizeTypes.Fit;
        }

        /// <summary>
        /// Quality 87 becomes 89.6 in the export parameters, with output fitted to 1200×800.
        /// </summary>
        public void SetWebSettings()
        {
            SetDefaultSettings();

            _data.Settings.ExportSettings.Quality = 87;
            _data.Settings.ResizeSettings.Width = 1200;
            _data.Settings.ResizeSettings.Height = 800;
            _data.Settings.ResizeSettings.ResizeType = Infrastructure.DataModels.Export.Enums.ResizeTypes.Fit;
        }
        
        /// <summary>
        /// Replaces the whole settings object, so any earlier values, including the export
        /// directory, are dropped. Bracketing is copied from the current batch. The base name comes
        /// from the file name, and a counter is used as the suffix.
        /// </summary>
        private void SetDefaultSettings()
        {
            var export = new ExportSettings
            {
                FileFormat = Infrastructure.DataModels.Export.Enums.FileFormats.Jpeg,
                ColorSpace = Infrastructure.DataModels.Export.Enums.ColorSpaces.sRGB,
                ColorDepth = Infrastructure.DataModels.Export.Enums.ColorDepths.BitPerChannel8,
                CompressionType = Infrastructure.DataModels.Export.Enums.CompressionTypes.Lzw,
                Quality = 80
            };

            var naming = new NamingSettings
            {
                Prefix = new Models.Settings.NamingSegment { Type = NamingType.None },
                Base = new Models.Settings.NamingSegment { Type = NamingType.FileName },
                Suffix = new Models.Settings.NamingSegment { Type = NamingType.Counter },
                LetterCase = NamingLetterCase.LeaveAsIs
            };

            var hdr = new BatchHDRSettings
            {
                SingleImageHDR = true,
                IsBracketed = _data.BracketSettings.IsBracketed
            };

            var presets = new PresetsSettings
            {
                GroupID = 0,
                Amount = 100
            };

            var resize = new ResizeSettings
            {
                IsSuppressEnlarge = true,
                Height = 600,
                Width = 800,
                ResizeType = Infrastructure.DataModels.Export.Enums.ResizeTypes.None
            };

            var sharpen = new SharpenSettings
            {
                SharpenType = Infrastructure.DataModels.Export.Enums.SharpenTypes.None
            };

            _data.Settings = new BatchSettings
            {
                ExportSettings = export,
                NamingSettings = naming,
                HDRSettings = hdr,
                PresetsSettings = presets,
                ResizeSettings = resize,
                SharpenSettings = sharpen
            };
        }

        /// <summary>
        /// If the export directory is missing and cannot be created, including when it is null or
        /// empty, the path is cleared to an empty string.
        /// </summary>
        public void CheckAndCreateDirectory()
        {
            if (!Directory.Exists(_data.Settings.NamingSettings.ExportDirectory))
            {
                try
                {
                    Directory.CreateDirectory(_data.Settings.NamingSettings.ExportDirectory);
                }
                catch
                {
                    _data.Settings.NamingSettings.ExportDirectory = string.Empty;
                }
            }
        }

        /// <summary>
        /// Appends ".xml" to the combined path, so "Default\last_used" maps to "&lt;settings
        /// dir&gt;\Default\last_used.xml". Path.Combine keeps a rooted file name unchanged, so a
        /// full path passed in only gains a second extension.
        /// </summary>
        private string GetPathForFileName(string fileName)
        {
            return Path.Combine(_settingsDirectory, fileName) + _extension;
        }
    }
}
