/*
 * Loads presets from disk into an in-memory store and keeps disk, store and settings in step when
 * presets and groups are added, copied or deleted. On construction it makes sure the user and
 * external preset folders exist. It then loads the built-in presets from the application folder,
 * the user presets when the permission allows, and each external pack folder as its own group.
 * Favourites are then read from settings, and the group with id 1 is written out for a plug-in.
 * Each file goes through a loader, a version check on its CreationInfo and a deserializer before
 * it gets a numeric id in the store. Imported packs are unpacked under the external folder and
 * removed again if nothing in them loads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.IO.Compression;
using static Common.Core.Containers.AppStorages;
using Common.Core.DataModels;
using Common.Core.Enums;
using Common.Core.Extensions;
using Common.Core.Helpers.OperationsHelper;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Presets;
using Common.Core.Models.Presets;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.Settings;
using Common.Web.Licensing;

using PListNet;
using PListNet.Nodes;
using Unity;
using static Common.Files.Helpers.FileSystemHelper;
using Color = System.Drawing.Color;
using IPathsProvider = Common.Infrastructure.ApplicationEnvironment.IPathsProvider;

namespace Common.Core.Services
{
    public class PresetsStorage : IPresetsStorage
    {
        private readonly IGroupPresetNamesCollection _storageGroupPreset;
        /// <summary>
        /// In-memory store of loaded presets, looked up by numeric id, by uuid and by group; it is
        /// created here from the settings, not injected.
        /// </summary>
        private readonly Storages.StoragePresets _storage;
        private readonly INumberGeneratorService _numGenerator;
        /// <summary>
        /// A second generator, made here, gives ids to presets saved through AddNewPreset; presets
        /// loaded from disk take their ids from _numGenerator.
        /// </summary>
        private readonly INumberGeneratorService _numPresetGenerator;
        private readonly string _userPresetsPath;
        /// <summary>
        /// Subfolder of a preset folder that holds the preset file of a preset saved with
        /// resources.
        /// </summary>
        private const string _contentPresetDirectory = @"Contents\";
        /// <summary>
        /// File name, without extension, of the preset file inside a Contents folder.
        /// </summary>
        private const string _filePresetInfo = "preset";
        private readonly string _externalPresetsPath;
        private readonly string _presetFileExtension;
        private string _presetGroupFileExtension;
        private readonly List<string> _supportedPresetFileExtensions;
        private readonly List<string> _supportedPresetPackFileExtensions;
        private readonly IPresetSerializer _presetSerializer;
        private readonly IPathsProvider _pathsProvider;
        protected readonly IPresetLoader _presetLoader;
        private readonly IPresetDeserializer _presetDeserializer;
        private readonly IRuntimeInfoProvider _runtimeInfoProvider;
        private readonly ICommonSettings _commonSettings;

        [InjectionConstructor]
        public PresetsStorage(INumberGeneratorService numGen, IGroupPresetNamesCollection storageGroupPreset,
            IPathsProvider pathProvider,
            IPresetSerializer presetSerializer, IPathsProvider pathsProvider, IPresetLoader presetLoader,
            IPresetDeserializer presetDeserializer, IRuntimeInfoProvider runtimeInfoProvider, ICommonSettings settings, SerializePresetForPlugin serializePresetForPlugin)
        {
            _numGenerator = numGen;
            _presetSerializer = presetSerializer;
            _pathsProvider = pathsProvider;
            _presetLoader = presetLoader;
            _presetDeserializer = presetDeserializer;
            _runtimeInfoProvider = runtimeInfoProvider;
            // The extensions come from the app settings: one for writing presets, and lists of the
            // extensions accepted when reading presets and packs.
            _presetFileExtension = AppSettings.ProcessingSettings.PresetFileExtension;
            _supportedPresetFileExtensions = AppSettings.ProcessingSettings.SupportedPresetFileExtensions;
            _presetGroupFileExtension = AppSettings.ProcessingSettings.PresetGroupFileExtension;
            _supportedPresetPackFileExtensions = AppSettings.ProcessingSettings.SupportedPresetPackExtensions;
            _numPresetGenerator = new NumberGeneratorService();
            _storage = new Storages.StoragePresets(settings);
            _commonSettings = settings;
            _storageGroupPreset = storageGroupPreset;
            _userPresetsPath = pathProvider.GetUserPresetsPath();
            _externalPresetsPath = pathProvider.GetExternalPresetsPath();

            // Both folders are made before loading, because the loaders enumerate them and the
            // enumeration throws on a missing folder.
            if(!Directory.Exists(_userPresetsPath))
            {
                Directory.CreateDirectory(_userPresetsPath);
            }

            if(!Directory.Exists(_externalPresetsPath))
            {
                Directory.CreateDirectory(_externalPresetsPath);
            }
            // Presets load in the constructor, so the store is filled as soon as the instance
            // exists.
            LoadPresetsFromStorage();
        }

        public void LoadPresetsFromStorage()
        {
            // The steps run in order. An exception in any step is logged as a warning and the
            // steps after it don't run, so a failing main folder also leaves the user and external
            // presets unloaded.
            try
            {
                LoadMainPreset();

                // User presets on the local disk load only when the licence grants this
                // permission.
                if(ApplicationHelper.IsEnabled(PermissionEnum.PresetsClientLocalDiskAccess))
                {
                    LoadUserPresetsFromFolder();
                }

                LoadExternalPreset();
                _storage.LoadFavoriteFromSettings();
                SerializePresetForPlugin();
            }
            catch(Exception ex)
            {
                Log.Warning(ex);
            }
        }

        /// <summary>
        /// The user's looks are read only for a member: every look is read again whenever the
        /// licence state changes, after the groups, made before this storage, were made again.
        /// </summary>
        [InjectionMethod]
        public void ReloadOnLicenseChange(ILicenseChecker licenseChecker)
        {
            // The store is cleared first, so the reload starts from an empty store.
            licenseChecker.LicenseStateChanged += () =>
            {
                _storage.Clear();
                LoadPresetsFromStorage();
            };
        }

        /// <summary>Добавляет новый стиль в хранилище и папку пользовательских стилей</summary>
        /// <param name="newPresetName">Название стиля</param>
        /// <param name="preset">Сохраняемый стиль</param>
        public IFiltersGroupDTO AddNewPreset(string newPresetName, IFiltersGroupDTO preset, double amount)
        {
            // Illegal characters in the name are replaced before it becomes a file name.
            var name = NamingHelper.ReplaceIllegalChartersInPresetName(newPresetName);
            // newModel is the caller's object, not a copy, so the caller's preset also gets the
            // new name, group, amount and uuid.
            var newModel = preset;
            newModel.Name = name;
            // The user-presets group, the same id LoadUserPresetsFromFolder uses.
            newModel.IdGroup = (int)SydalinGroupPresets.User;
            newModel.Amount = amount;
            newModel.IsFavorite = false;
            // A fresh GUID keeps the saved preset distinct from the one it was made from.
            newModel.Uuid = _numGenerator.GetNextGUID();
            // SaveToFile may change the name to avoid a clash; it returns the preset as read back
            // from disk, or null when writing failed.
            var addedPreset = SaveToFile(newModel);
            var result = addedPreset != null;

            if(result)
            {
                // Only a preset that was written and read back goes into the store and into the
                // plug-in output.
                AddPreset((int)_numPresetGenerator.GetNextID(), addedPreset);
                SerializePresetForPlugin();
            }
            return result ? addedPreset : null;
        }

        public IFiltersGroupDTO GetPresetFromFile(string pathToFile, string presetName, int idGroup)
        {
            // Null comes back when the file can't be read, fails the version check or has an empty
            // name.
            var preset = LoadPreset(pathToFile, presetName, idGroup);
            return preset;
        }

        public IFiltersGroupDTO UpdatePresetByUuid(IFiltersGroupDTO preset, int idGroup)
        {
            return _storage.UpdatePresetByUuid( preset, idGroup);
        }

        public bool IsUserPresetExist(string presetName)
        {
            return _storage.IsUserPresetExist(presetName);
        }

        private void LoadExternalPreset()
        {
            var fullUserExternalPresets = _externalPresetsPath;

            if(!Directory.Exists(fullUserExternalPresets))
            {
                Directory.CreateDirectory(fullUserExternalPresets);
            }

            // Each subfolder of the external folder is one imported pack and becomes its own group
            // before its presets load.
            foreach(var directory in Directory.GetDirectories(fullUserExternalPresets))
            {
                var idGroup = AddGroupPreset(directory, false);
                LoadPresetsFromFolder(directory, idGroup);
            }
        }

        private void LoadMainPreset()
        {
            // Built-in presets live under Data\Looks\ in the application folder; when that folder
            // is missing, none load.
            var path = @"Data\Looks\";
            var defaultPresetsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);

            if(!Directory.Exists(defaultPresetsPath))
            {
                return;
            }

            // Each entry maps a group id (Key) to a subfolder name (Value); a missing subfolder is
            // skipped.
            foreach(var directoryName in _storageGroupPreset.GetMainDirectoryNames())
            {
                var fullDirectoryPath = Path.Combine(defaultPresetsPath, directoryName.Value);

                if(Directory.Exists(fullDirectoryPath))
                {
                    LoadPresetsFromFolder(fullDirectoryPath, directoryName.Key);
                }
            }
        }

        private void LoadUserPresetsFromFolder()
        {
            LoadPresetsFromFolder(_userPresetsPath, (int)SydalinGroupPresets.User);
        }

        private List<string> GetPresetFiles(string directoryPath, SearchOption searchOption)
        {
            // The extension match is exact, case included, because List.Contains uses ordinal
            // string equality.
            string[] files = Directory.GetFiles(directoryPath, "*", searchOption);
            return files.Where(file => _supportedPresetFileExtensions.Contains(Path.GetExtension(file))).ToList();
        }

        /// <summary>
        /// Returns the combined result for this folder's top-level files, for folders named like
        /// preset files and for plain subfolders loaded by the recursion; None when none was found.
        /// </summary>
        private AddPresetsResultEnum LoadPresetsFromFolder(string path, int idGroup)
        {
            var result = AddPresetsResultEnum.None;
            // Loose preset files in this folder load first and set the first result.
            var pathFiles = GetPresetFiles(path, SearchOption.TopDirectoryOnly);
            LoadPresetsFromFiles(pathFiles, idGroup, ref result);

            foreach(var directoryPath in Directory.GetDirectories(path))
            {
                var directoryFileExtension = Path.GetExtension(directoryPath);

                // A folder whose name ends in a preset extension is one preset saved with
                // resources. Every preset file in its tree loads under the folder name without
                // extension, so Warm.<ext> gives Warm.
                if(_supportedPresetFileExtensions.Contains(directoryFileExtension))
                {
                    var searchSubdirectories = GetPresetFiles(directoryPath, SearchOption.AllDirectories);
                    var presetName = Path.GetFileName(directoryPath);
                    presetName = Path.GetFileNameWithoutExtension(presetName);
                    LoadPresetsFromFiles(searchSubdirectories, idGroup, ref result, presetName);
                }
                else
                {
                    // A subfolder with no presets (None) leaves the result as it is.
                    var folderResult = LoadPresetsFromFolder(directoryPath, idGroup);
                    if(folderResult != 0)
                    {
                        // The first non-empty result is taken, and a different one turns the
                        // result into SomeOfPresetsAdded; for example, All from the files and then
                        // None from a subfolder gives Some.
                        result = result == 0 || result == folderResult ? folderResult : AddPresetsResultEnum.SomeOfPresetsAdded;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Loads each file and folds the outcome of this batch into result.
        /// </summary>
        private void LoadPresetsFromFiles(List<string> presetFiles, int idGroup, ref AddPresetsResultEnum result, string presetName = null)
        {
            // An empty file list adds nothing and leaves the result as it is.
            var count = 0;
            var needCount = presetFiles.Count;

            if(needCount == 0)
            {
                return;
            }

            foreach(var presetFilePath in presetFiles)
            {
                var localPresetName = string.IsNullOrEmpty(presetName)
                    ? Path.GetFileNameWithoutExtension(presetFilePath)
                    : presetName;

                if(TryLoadPresetFromFile(presetFilePath, localPresetName, idGroup))
                {
                    count++;
                }
            }

            // Three of five loaded gives SomeOfPresetsAdded, five of five gives AllOfPresetsAdded,
            // and zero of five gives NoneOfPresetsAdded.
            var addPresetsResult = count == needCount
                ? AddPresetsResultEnum.AllOfPresetsAdded
                : count == 0 ? AddPresetsResultEnum.NoneOfPresetsAdded : AddPresetsResultEnum.SomeOfPresetsAdded;

            // An unset result takes this batch's outcome; an earlier outcome that differs becomes
            // SomeOfPresetsAdded, and a matching one stays.
            if(result == 0)
            {
                result = addPresetsResult;
            }
            else if(result != addPresetsResult)
            {
                result = AddPresetsResultEnum.SomeOfPresetsAdded;
            }
        }

        private int AddGroupPreset(string path, bool isStandartPreset = false)
        {
            var groupName = GetGroupName(path);
            var id = _storageGroupPreset.Add(groupName, isStandartPreset, false, false,
                Path.Combine(path, "icon@2x.png"), path);
            return id;
        }

        private string GetGroupName(string pathToGroupPreset)
        {
            FileStream fileStream = null;
            // The folder name is the default; a non-empty GroupName in PresetsInfo.plist replaces
            // it, and any read or parse error falls back to the folder name.
            var groupName = Path.GetFileName(pathToGroupPreset);

            try
            {
                var groupFilePath = Path.Combine(pathToGroupPreset, "PresetsInfo.plist");

                if(!File.Exists(groupFilePath))
                {
                    return groupName;
                }

                fileStream = File.Open(groupFilePath, FileMode.Open, FileAccess.Read);
                var groupNamePList = PList.Load(fileStream) as DictionaryNode;
                var groupNamePListFromFile = PListParseHelper.GetValueStringNode(groupNamePList, "GroupName");

                if(groupNamePListFromFile != string.Empty)
                {
                    groupName = groupNamePListFromFile;
                }
            }
            catch
            {
                return groupName;
            }
            finally
            {
                // The stream is closed on every path, the early returns included.
                if(fileStream != null)
                {
                    fileStream.Close();
                }
            }
            return groupName;
        }

        private bool TryLoadPresetFromFile(string pathToFile, string presetName, int idGroup)
        {
            bool result = false;
            var preset = LoadPreset(pathToFile, presetName, idGroup);

            // Only a preset that loaded gets an id and goes into the store.
            if(preset != default)
            {
                AddPreset((int)_numGenerator.GetNextID(), preset);
                result = true;
            }

            return result;
        }

        private void AddPreset(int idPreset, IFiltersGroupDTO dataPreset)
        {
            _storage.Add(idPreset, dataPreset);
        }

        public IFiltersGroupDTO GetPreset(int idPreset)
        {
            return _storage.GetValue(idPreset);
        }

        public IFiltersGroupDTO GetPresetByUuid(string uuid)
        {
            return _storage.GetPreset(uuid);
        }

        public IEnumerable<GroupPreset> GetGroups()
        {
            return _storageGroupPreset.GetAllGroupPresets();
        }

        public void UpdatePresetFavorite(string uuid, bool isFavorite)
        {
            _storage.UpdatePresetFavorite(uuid, isFavorite);
        }

        private bool ValidateCanAddPreset(DictionaryNode rootNode)
        {
            var enableAdding = false;
            // A preset without CreationInfo is accepted. With it, its Version must parse and be no
            // newer than the running app, so 3.2 is rejected by 3.1; a missing or unparsable
            // Version also rejects the preset.
            var creationInfoNode = PListParseHelper.GetDictionaryNode(rootNode, "CreationInfo");

            if(creationInfoNode == default)
            {
                enableAdding = true;
            }
            else
            {
                if(Version.TryParse(PListParseHelper.GetValueStringNode(creationInfoNode, "Version"), out var prewVersion))
                {
                    enableAdding = prewVersion <= _runtimeInfoProvider.GetCurrentVersion();
                }
            }
            return enableAdding;
        }

        private IFiltersGroupDTO LoadPreset(string path, string presetName, int idGroup)
        {
            IFiltersGroupDTO preset = null;

            // A path whose file name is empty apart from the extension is not loaded.
            if(string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(path)))
            {
                return null;
            }

            // Any exception from loading, checking or deserializing gives null, so one bad file
            // does not stop the rest of a folder from loading.
            try
            {
                var rootNode = _presetLoader.LoadPreset(path);

                if(ValidateCanAddPreset(rootNode))
                {
                    preset = _presetDeserializer.GetPreset(rootNode, path, presetName, idGroup);
                }
            }
            catch
            {
            }
            return preset;
        }
        public int GetPresetPositionInGroup(string uuid, int idGroup)
        {
            return _storage.GetPresetPositionInGroup(uuid, idGroup);
        }

        public AddPresetGroupResult AddNewGroup(string fileName)
        {
            // (-1, None) is returned when the file is missing, has an unsupported extension or
            // can't be unpacked.
            var addResult = new AddPresetGroupResult(-1, AddPresetsResultEnum.None);

            if(!File.Exists(fileName))
            {
                return addResult;
            }

            var fileExtension = Path.GetExtension(fileName);

            if(!_supportedPresetPackFileExtensions.Contains(fileExtension))
            {
                return addResult;
            }

            // The pack unpacks into a folder named after the file without its extension, so
            // Film.<ext> goes to <external>\Film.
            var fullUserExternalPresets = Path.Combine(_externalPresetsPath,Path.GetFileNameWithoutExtension(fileName));

            if(!UnZipGroupFile(fileName, fullUserExternalPresets))
            {
                return addResult;
            }

            GroupPreset existGroup;
            var localGroupId = AddGroupPreset(fullUserExternalPresets, false);
            var isNewGroup = localGroupId != -1;

            // -1 means the group was not added; the group already stored under the same name is
            // used instead, and when there is none the id stays -1.
            if(localGroupId == -1)
            {
                existGroup = _storageGroupPreset.GetGroup(GetGroupName(fullUserExternalPresets));

                if(existGroup != default)
                {
                    localGroupId = existGroup.Id;
                }
            }
            else
            {
                existGroup = _storageGroupPreset.GetGroupPreset(localGroupId);
            }

            var result = LoadPresetsFromFolder(fullUserExternalPresets, localGroupId);
            addResult = new AddPresetGroupResult(localGroupId, result);

            // A pack that added no presets is removed again, folder included, unless its group
            // existed before the import.
            if(result == AddPresetsResultEnum.NoneOfPresetsAdded && isNewGroup && existGroup != default)
            {
                DeleteGroup(existGroup);
            }
            return addResult;
        }

        public void CopyPreset(IFiltersGroupDTO preset, string newPlacePath)
        {
            var folderName = Path.GetDirectoryName(preset.PresetFilePath);
            if(preset.IsCompositePreset)
            {
                var newPathCompositePreset = Path.Combine(newPlacePath, _contentPresetDirectory, Path.GetFileName(preset.PresetFilePath));
                DirectoryCopy(Path.GetFullPath(Path.Combine(folderName,@"..")), newPlacePath,true, new[]{newPathCompositePreset});
                newPlacePath = newPathCompositePreset;

            }
            // For a plain preset, newPlacePath is the target file path itself.
            TryExportPreset(preset, newPlacePath);
        }

        public void DeletePreset(IFiltersGroupDTO preset)
        {
            var pathFolder = Path.GetDirectoryName(preset.PresetFilePath);
            // A preset with resources is removed with its whole folder, the parent of Contents; a
            // plain preset loses only its file. The store entry is removed after the disk delete,
            // so a delete that throws leaves the preset in the store.
            if(preset.IsCompositePreset)
            {
                Directory.Delete(Path.GetFullPath(Path.Combine(pathFolder,@"..")),true);
            }
            else
            {
                File.Delete(preset.PresetFilePath);
            }
            _storage.RemovePreset(preset);
        }

        public void DeleteGroup(GroupPreset group)
        {
            // The group and its presets leave the store before the folder is deleted, so they are
            // gone even when the folder stays on disk because a file is in use.
            _storageGroupPreset.Remove(group);
            _storage.RemovePresetsByGroup(group.Id);
            var pathFolderToExternalPresets = Path.Combine(_externalPresetsPath, group.PathToPresetsGroup);
            DeletePresetPackFolder(pathFolderToExternalPresets);
        }

        private void DeletePresetPackFolder(string path)
        {
            try
            {
                // A folder with any file that can't be opened exclusively is left in place; IO
                // errors during deletion are ignored as well.
                if (!IsFilesInFolderLocked(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (IOException)
            {
                //папка занята не можем её удалить
            }
        }


        private bool IsFilesInFolderLocked(string path)
        {
            bool isLocked = false;
            if (Directory.Exists(path))
            {
                var dir = new DirectoryInfo(path);
                foreach (var fi in dir.GetFiles("*.*", SearchOption.AllDirectories))
                {
                    // The || stops opening files once one is found locked.
                    isLocked = isLocked || IsFileLocked(fi);
                }
            }
            return isLocked;
        }

        private bool IsFileLocked(FileInfo file)
        {
            FileStream fs = null;

            try
            {
                // Opening with FileShare.None throws an IOException while another handle is open
                // on the file.
                fs = file.Open(FileMode.Open,FileAccess.Read,FileShare.None);
            }
            catch(IOException)
            {
                //the file is locked
                return true;
            }
            finally
            {
                if(fs != null)
                {
                    fs.Close();
                }
            }
            return false;

        }

        private bool UnZipGroupFile(string sourceArchiveFileName, string destination)
        {
            try
            {
                if(!Directory.Exists(destination))
                {
                    Directory.CreateDirectory(destination);
                }

                // The root ends in exactly one separator, so the prefix check below can't match a
                // sibling folder such as Film2 for Film.
                var destinationRoot = Path.GetFullPath(destination).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

                using(var zip = ZipFile.Open(sourceArchiveFileName, ZipArchiveMode.Read, Encoding.UTF8))
                {
                    foreach(var entry in zip.Entries.ToList())
                    {
                        // Zero-length entries, such as folder entries, are skipped; folders are
                        // made from the file paths instead.
                        if(entry.Length == 0)
                        {
                            continue;
                        }

                        var fileName = Path.GetFullPath(Path.Combine(destination, ReplaceIllegalCharters(entry.FullName)));

                        // Entries that resolve outside the destination, for example through ..
                        // segments, are skipped.
                        if(!fileName.StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        var directoryPath = Path.GetDirectoryName(fileName);

                        if(!Directory.Exists(directoryPath))
                        {
                            Directory.CreateDirectory(directoryPath);
                        }

                        // Entries with __MACOSX in their path are not extracted; existing files
                        // are overwritten.
                        if(!fileName.Contains("__MACOSX"))
                        {
                            entry.ExtractToFile(fileName, true);
                        }
                    }
                }
                // Skipped entries still count as success; only an exception returns false, after
                // it is logged.
                return true;
            }
            catch(Exception ex)
            {
                Log.Warning(ex);
            }
            return false;
        }

        private string ReplaceIllegalCharters(string pathName)
        {
            // Question marks, colons and the platform's invalid path characters each become '_',
            // so a:b?.plist becomes a_b_.plist.
            string regex = "?:" + new string(Path.GetInvalidPathChars());
            var r = new Regex(string.Format("[{0}]", Regex.Escape(regex)));
            return r.Replace(pathName, "_");
        }

        public IEnumerable<IFiltersGroupDTO> GetPresetsGroup(int idGroup)
        {
            return _storage.GetPresetsGroup(idGroup);
        }


        internal IFiltersGroupDTO SaveToFile(IFiltersGroupDTO preset)
        {
            var name = preset.Name;
            // files is null when the folder had to be created, and then no name counts as taken.
            var files = OpenOrCreateFolder(_userPresetsPath);
            ushort digitsAddition = 1;

            // A taken name gets a counter appended: with Warm and Warm1 present, the preset is
            // saved as Warm2.
            while(FileIsExists(files, _userPresetsPath, name))
            {
                name = $"{preset.Name}{digitsAddition++}";
            }

            preset.Name = name;
            var presetName = name + _presetFileExtension;
            // By default the preset is written as <name><ext>\Contents\preset<ext>, next to its
            // resources.
            var destination = Path.Combine(_userPresetsPath, presetName, _contentPresetDirectory);
            var serializePresetResult = _presetSerializer.Serialize(preset, preset.Priority, destination);
            var pathToFile = Path.Combine(destination, _filePresetInfo + _presetFileExtension);

            // A preset without resources is a single file <name><ext> in the user folder.
            if(!serializePresetResult.HasResources)
            {
                destination = _userPresetsPath;
                pathToFile = Path.Combine(_userPresetsPath, presetName);

            }
            try
            {
                using var writerToFile = File.Open(pathToFile, FileMode.OpenOrCreate);
                PList.Save(serializePresetResult.Preset, writerToFile, PListFormat.Binary);
            }
            catch(Exception ex)
            {
                Log.Warning(ex);
                // On a write error the user sees a translated message and null is returned.
                MessageBox.Show(TranslatorExtension.Translate("Error, look is not saved.") + "\n" + ex.Message, TranslatorExtension.Translate("<AppName>"));
                return null;
            }
            // The saved file is read back, so the preset that is returned comes from the file as
            // written, in the user group.
            return LoadPreset(pathToFile, preset.Name, (int)SydalinGroupPresets.User);
        }

        internal bool TryExportPreset(IFiltersGroupDTO preset, string destinationPath)
        {
            // A null preset or an empty destination returns false without showing a message.
            if(preset == null || string.IsNullOrEmpty(destinationPath))
            {
                return false;
            }

            try
            {
                DictionaryNode stylePListFile;
                using(var stylePListStream = File.Open(preset.PresetFilePath, FileMode.Open, FileAccess.Read))
                {
                    stylePListFile = PList.Load(stylePListStream) as DictionaryNode;
                    // The copy gets a new uuid so it is not taken for the source preset.
                    stylePListFile["uuid"] = new StringNode(_numGenerator.GetNextGUID());
                }

                if(stylePListFile != default)
                {
                    using(var stream = File.Open(destinationPath, FileMode.Create))
                    {
                        PList.Save(stylePListFile, stream, PListFormat.Binary);
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Warning(ex);
                MessageBox.Show(TranslatorExtension.Translate("Error, look is not saved.") + "\n" + ex.Message, TranslatorExtension.Translate("<AppName>"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the folder's files, or null after creating a missing folder.
        /// </summary>
        private IEnumerable<string> OpenOrCreateFolder(string path)
        {
            var localDirectory = new List<string>();

            if(Directory.Exists(path))
            {
                localDirectory.AddRange(Directory.EnumerateFiles(path));
                return localDirectory;
            }

            Directory.CreateDirectory(path);
            return null;
        }

        private bool FileIsExists(IEnumerable<string> filesPath, string userPresetsPath, string fileName)
        {
            if(filesPath == null)
            {
                return false;
            }

            // A folder named <name><ext> is a preset saved with resources, and it also makes the
            // name taken.
            if(Directory.Exists(Path.Combine(userPresetsPath, fileName + _presetFileExtension)))
            {
                return true;
            }

            // The name comparison ignores case, as the file system does, so "warm" finds "Warm".
            return filesPath.Any(path => Path.GetFileNameWithoutExtension(path).Equals(fileName, StringComparison.OrdinalIgnoreCase));
        }
        
        private void SerializePresetForPlugin()
        {
            // Only the group with id 1 goes to the plug-in serializer, along with the group
            // collection.
            var mainPresets = GetPresetsGroup(1);
            var presetForPluginSerializer = new SerializePresetForPlugin(_pathsProvider);
            presetForPluginSerializer.Serialize(mainPresets, _storageGroupPreset);
        }

        public void UpdateUserPresetOrder(string uuid, double order)
        {
            _commonSettings.UpdateUserPresetOrder(uuid, order);
        }

        public void AddUserPreset(string uuid)
        {
            _commonSettings.AddUserPreset(uuid, 0d);
        }

        public void RemoveUserPreset(string uuid)
        {
            _commonSettings.DeleteUserPreset(uuid);
        }

        public void UpdatePresetFavoriteOrder(string uuid, double order)
        {
            _commonSettings.UpdateFavoritePresetOrder(uuid, order);
        }

        /// <summary>
        /// Adding a favourite stores its date and order in settings; removing one deletes the
        /// entry.
        /// </summary>
        public void UpdatePresetFavorite(string uuid, bool isFavorite, DateTime date, double order)
        {
            if (isFavorite)
            {
                _commonSettings.AddFavoritePreset(uuid, date, order);
            }
            else
            {
                _commonSettings.DeleteFavoritePreset(uuid);
            }
        }

        /// <summary>
        /// When the uuid is absent, the default tuple comes back, with uuid null.
        /// </summary>
        public (string uuid, double order) GetUserPreset(string uuid)
        {
            return _commonSettings.GetUserPresets().FirstOrDefault(x => x.uuid == uuid);
        }

        public (string uuid, DateTime created, double order) GetIsFavorite(string uuid)
        {
            // When the uuid is absent, the default tuple comes back with uuid null.
            return _commonSettings.GetFavoritePresets().FirstOrDefault(x => x.uuid == uuid);
        }
    }
}
