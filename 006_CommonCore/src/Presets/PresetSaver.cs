/*
 * Saves a preset to a folder as indented UTF-8 JSON and then reads it back. Both public entry
 * points share one path and differ only in the serializer used: the injected IPresetSerializer or
 * the RenamePresetSerializer. The file always goes into the folder under the app settings' default
 * preset name, so each save overwrites the previous file there. The returned preset is the one
 * reloaded from disk in visible mode. A failed write is logged, shown to the user and reported as
 * null.
 */
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Presets;
using Common.Core.Models.Presets;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Interfaces;
using Common.Localizer.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Common.Core.Presets
{
    public class PresetSaver : IPresetSaver
    {
        private readonly IAppSettings _appSettings;
        private readonly IPresetSerializer _presetSerializer;
        private readonly RenamePresetSerializer _renamePresetSerializer;
        private readonly IPresetLoader _presetLoader;

        public PresetSaver(IAppSettings appSettings, IPresetSerializer presetSerializer, RenamePresetSerializer renamePresetSerializer, IPresetLoader presetLoader)
        {
            _appSettings = appSettings;
            _presetSerializer = presetSerializer;
            _renamePresetSerializer = renamePresetSerializer;
            _presetLoader = presetLoader;
        }

        public IFiltersGroupDTO SaveToFile(IFiltersGroupDTO preset, string presetFolderPath)
        {
            return SaveToFile(_presetSerializer, preset, presetFolderPath);
        }

        public IFiltersGroupDTO SaveToFileWithNewName(IFiltersGroupDTO preset, string presetFolderPath)
        {
            return SaveToFile(_renamePresetSerializer, preset, presetFolderPath);
        }

        private IFiltersGroupDTO SaveToFile(IPresetSerializer serializer, IFiltersGroupDTO preset, string presetFolderPath)
        {
            var result = serializer.Serialize(preset, presetFolderPath);
            var presetFilePath = Path.Combine(presetFolderPath, _appSettings.DefaultPresetName);

            // The loader runs only after a successful write, so a null result means nothing was
            // loaded.
            if (!WriteToFile(result, presetFilePath))
            {
                return null;
            }

            return _presetLoader.LoadPreset(presetFilePath, LoadPresetMode.Visible);
        }

        private static bool WriteToFile(SerializePresetResult result, string filePath)
        {
            try
            {
                var content = result.Preset.ToString(Formatting.Indented);
                File.WriteAllText(filePath, content, Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from formatting or writing is caught here. MessageBox.Show is
                // modal, so this call waits until the user closes the box.
                Log.Warning(ex);
                MessageBox.Show(TranslatorExtension.Translate("Error, look is not saved.") + Environment.NewLine + ex.Message, TranslatorExtension.Translate("<AppName>"));
                return false;
            }
        }
    }
}
