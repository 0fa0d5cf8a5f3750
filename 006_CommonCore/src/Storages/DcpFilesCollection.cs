/*
 * Keeps a process-wide catalog of camera profile (.dcp) files and of the default profile chosen
 * for each camera. The static constructor runs Init once: it resolves the folder paths, indexes
 * the shared standard profiles by canonized file name, indexes the camera-specific subfolders by
 * canonized folder name, lists the recent user profiles, then loads the defaults XML. Lookups by
 * camera take the name and model, canonize them through DCPHelper, and try every synonym it
 * returns. Adding or removing a user profile changes both the recent folder and the in-memory
 * list, and every change to a default is written straight back to the XML file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Logics.Loggers;
using Unity;

namespace Common.Core.Storages
{
    public static class DcpFilesCollection
    {
        /// <summary>
        /// The extension includes the dot, so it can be appended to names as is and prefixed with
        /// "*" to form the search pattern in GetDcpFilesFromFolder.
        /// </summary>
        private static readonly string _dcpFileExtension = ".dcp";
        /// <summary>
        /// Combined with the app settings folder in InitPathes to form _defaultsPath.
        /// </summary>
        private static readonly string _defaultProfilesSettingsFile = "DefaultCameraProfiles.xml";

        /// <summary>
        /// Appended to the common application data folder for the shared profiles root, and to the
        /// user's application data folder for _userPath.
        /// </summary>
        private static readonly string _adobeCameraProfilesPathAddition = @"Adobe\CameraRaw\CameraProfiles\";
        private static readonly string _adobeAdobeStandardPathAddition = @"Adobe Standard\";
        private static readonly string _adobeCameraSpecificPathAddition = @"Camera\";
        private static readonly string _recentCameraProfilesPathAddition = @"Data\CameraProfiles\";
        private static readonly string _adobeAdobeStandardNameAddition = "Adobe Standard";
        private static readonly string _adobeCameraDefaultNameAddition = "Camera Default";
        /// <summary>
        /// The canonized suffixes are computed once in Init, so that the keys built in
        /// GetStandardProfiles have the same form as the canonized file names stored in
        /// _standardProfiles.
        /// </summary>
        private static string _adobeAdobeStandardNameAdditionCanonized;
        private static string _adobeCameraDefaultNameAdditionCanonized;
        private static string _defaultsPath;
        /// <summary>
        /// Set only when the defaults file exists but cannot be read or parsed; Init then skips
        /// saving, so the file is not overwritten with an empty list.
        /// </summary>
        private static bool _defaultProfilesLoadFailed;

        /// <summary>
        /// Root of the shared profiles; GetProfileName uses it as a prefix to tell standard profile
        /// paths from user ones.
        /// </summary>
        private static string _standardPathesStart;
        private static string _standardPath;
        private static string _specificPath;
        private static string _userPath;
        private static string _recentPath;

        /// <summary>
        /// Keys are canonized name+model strings, one entry per synonym; values are profile names
        /// without folder or extension, matched against file names in GetDefaultProfile.
        /// </summary>
        private static Dictionary<string, string> _defaultProfiles; // camera name-model profile
        /// <summary>
        /// Keys are canonized file names including the extension; values are full paths.
        /// </summary>
        private static Dictionary<string, string> _standardProfiles; // profiles paths
        /// <summary>
        /// Keys are canonized subfolder names; values are full folder paths whose .dcp files are
        /// listed on each lookup.
        /// </summary>
        private static Dictionary<string, string> _specificPathes; // profiles directory paths
        /// <summary>
        /// Full paths in the recent folder; AddToRecent skips exact duplicates.
        /// </summary>
        private static List<string> _recentProfiles; // profiles paths

        // For Sydalin Default we use SydalinDefaultProfileName as a key
        public static string SydalinDefaultProfilePath => string.Empty;

        /// <summary>
        /// Translated on every access, so the value follows the current UI language.
        /// </summary>
        public static string SydalinDefaultProfileName => Localizer.Helpers.TranslatorExtension.Translate("Sydalin Default");

        /// <summary>
        /// Runs before the first use of any member; if Init throws, the type cannot be used for the
        /// rest of the process.
        /// </summary>
        static DcpFilesCollection()
        {
            Init();
        }

        private static void Init()
        {
            // Must come first, because every later step reads the paths it sets.
            InitPathes();

            _adobeAdobeStandardNameAdditionCanonized = DCPHelper.GetCanonizedDcpName(_adobeAdobeStandardNameAddition);
            _adobeCameraDefaultNameAdditionCanonized = DCPHelper.GetCanonizedDcpName(_adobeCameraDefaultNameAddition);

            // The collections are created before the Init methods below fill them.
            _defaultProfiles = new Dictionary<string, string>();
            _standardProfiles = new Dictionary<string, string>();
            _specificPathes = new Dictionary<string, string>();
            _recentProfiles = new List<string>();

            InitStandardProfiles();
            InitSpecificPathes();
            InitRecentProfiles();

            // Needs _defaultsPath, which InitPathes has already set.
            LoadDefaultProfiles();
            // Saving right after loading rewrites the file with only the accepted entries, which
            // drops duplicates and empty names. A file that could not be read is left untouched.
            if (!_defaultProfilesLoadFailed)
                SaveDefaultProfiles();
        }

        /// <summary>
        /// Builds a display name for a profile path. An empty path gives SydalinDefaultProfileName.
        /// A file outside the standard root keeps its plain file name. Otherwise a leading camera
        /// name and then a leading model are cut off, ignoring case. Example: "Acme Z9 Vivid.dcp"
        /// with camera "Acme" and model "Z9" gives "Z9 Vivid" after the first cut and "Vivid" after
        /// the second.
        /// </summary>
        public static string GetProfileName(string path, string cameraName, string cameraModel)
        {
            if (string.IsNullOrEmpty(path))
                return SydalinDefaultProfileName;

            var name = Path.GetFileNameWithoutExtension(path);
            // The prefix test ignores case, using the current culture.
            if (!path.StartsWith(_standardPathesStart, StringComparison.CurrentCultureIgnoreCase))
                return name;

            if (string.IsNullOrEmpty(cameraName))
                return name;

            var result = name;
            if (result.ToLower().StartsWith(cameraName.ToLower()))
                result = result.Substring(cameraName.Length, result.Length - cameraName.Length).Trim();

            if (string.IsNullOrEmpty(cameraModel))
                return result;

            if (result.ToLower().StartsWith(cameraModel.ToLower()))
                result = result.Substring(cameraModel.Length, result.Length - cameraModel.Length).Trim();

            // When both cuts use up the whole name, for example "Acme Z9.dcp", the full file name
            // is returned instead of an empty string.
            if (string.IsNullOrEmpty(result))
                return name;

            return result;
        }

        /// <summary>
        /// Lists the profile paths available for a camera. For each synonym, in the order DCPHelper
        /// returns them, it adds the standard profile, then the camera default profile, then every
        /// .dcp file in the matching camera-specific folder. An empty canonized name gives an empty
        /// list.
        /// </summary>
        public static List<string> GetStandardProfiles(string cameraName, string cameraModel)
        {
            var paths = new List<string>();
            var cameraNameModel = DCPHelper.GetCanonizedDcpName(cameraName + cameraModel);
            if (string.IsNullOrEmpty(cameraNameModel))
                return paths;

            var synonyms = DCPHelper.GetDcpSynonymsForName(cameraNameModel);
            foreach (var name in synonyms)
            {
                // Keys are built the same way InitStandardProfiles stores them: the canonized
                // camera name, then the canonized suffix, then the extension.
                var standardProfileName = name + _adobeAdobeStandardNameAdditionCanonized + _dcpFileExtension;
                var defaultProfileName = name + _adobeCameraDefaultNameAdditionCanonized + _dcpFileExtension;
                if (_standardProfiles.ContainsKey(standardProfileName))
                    paths.Add(_standardProfiles[standardProfileName]);
                if (_standardProfiles.ContainsKey(defaultProfileName))
                    paths.Add(_standardProfiles[defaultProfileName]);

                if (_specificPathes.ContainsKey(name))
                    paths.AddRange(GetDcpFilesFromFolder(_specificPathes[name]));
            }

            return paths;
        }

        public static List<string> GetRecentProfiles()
        {
            // Returns a copy, so callers cannot change the internal list.
            return _recentProfiles.ToList();
        }
 
        /// <summary>
        /// Places a profile in the recent folder, naming it after the source file. For a DNG, the
        /// embedded profile is extracted, and an empty string is returned if that fails. Otherwise
        /// the file is copied over any existing file of the same name, and exceptions from the copy
        /// reach the caller. On success the new path is registered in the recent list.
        /// </summary>
        public static string AddUserProfile(string path, bool isDNG = false)
        {
            var newPath = GetUserDcpPath(path);

            if (isDNG)
            {
                if (!CreateDcpFromDng(path, newPath))
                    return string.Empty;
            }
            else
            {
                CopyDcpToRecent(path, newPath);
            }

            AddToRecent(newPath);

            return newPath;
        }

        /// <summary>
        /// A missing file counts as success and is still removed from the list. A failed delete
        /// returns false and leaves the list unchanged.
        /// </summary>
        public static bool RemoveUserProfile(string path)
        {
            var result = true;
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception)
                {
                    result = false;
                }
            }

            if (result)
                RemoveFromRecent(path);

            return result;
        }

        private static string GetUserDcpPath(string path)
        {
            // Path.GetFileNameWithoutExtension returns null only for a null path, which here gives
            // the name "DCP.dcp".
            var name = (Path.GetFileNameWithoutExtension(path) ?? "DCP") + _dcpFileExtension;
            return Path.Combine(_recentPath, name);
        }

        private static void AddToRecent(string newPath)
        {
            if (!_recentProfiles.Contains(newPath))
                _recentProfiles.Add(newPath);
        }

        private static void RemoveFromRecent(string path)
        {
            if(_recentProfiles.Contains(path))
                _recentProfiles.Remove(path);
        }

        private static void CopyDcpToRecent(string path, string newPath)
        {
            // Adding a file that is already in the recent folder would copy it onto itself, so
            // that case is skipped.
            if (path.Equals(newPath, StringComparison.CurrentCultureIgnoreCase))
                return;

            File.Copy(path, newPath, true);
        }

        private static bool CreateDcpFromDng(string dngPath, string dcpPath)
        {
            // Any old target is deleted first, so the result reflects only the new extraction; if
            // the delete fails, extraction is not attempted.
            if (File.Exists(dcpPath))
            {
                try
                {
                    File.Delete(dcpPath);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return DCPHelper.GetExtractedDcpProfileFromDng(dngPath, dcpPath);
        }

        /// <summary>
        /// Stores the default under every synonym of the camera, so that GetDefaultProfile finds it
        /// by a direct key lookup. A null or empty profileName removes the default for all synonyms
        /// instead. The file is saved after every call.
        /// </summary>
        public static void SetAsDefault(string profileName, string cameraName, string cameraModel)
        {
            var cameraNameModel = DCPHelper.GetCanonizedDcpName(cameraName + cameraModel);
            if (string.IsNullOrEmpty(cameraNameModel))
                return;

            var synonyms = DCPHelper.GetDcpSynonymsForName(cameraNameModel);

            foreach (var synonym in synonyms)
            {
                if (string.IsNullOrEmpty(profileName))
                {
                    _defaultProfiles.Remove(synonym);
                    continue;
                }

                if (_defaultProfiles.ContainsKey(synonym))
                    _defaultProfiles[synonym] = profileName;
                else
                    _defaultProfiles.Add(synonym, profileName);
            }

            SaveDefaultProfiles();
        }

        /// <summary>
        /// Resolves the stored default name to a full path by searching the standard profiles first
        /// and then the recent ones, comparing file names without extension exactly and
        /// case-sensitively. If nothing matches, the bare name is returned. If no default is
        /// stored, SydalinDefaultProfilePath is returned.
        /// </summary>
        public static string GetDefaultProfile(string cameraName, string cameraModel)
        {
            var cameraNameModel = DCPHelper.GetCanonizedDcpName(cameraName + cameraModel);
            if (string.IsNullOrEmpty(cameraNameModel))
                return SydalinDefaultProfilePath;

            var profileName = _defaultProfiles.ContainsKey(cameraNameModel) ? _defaultProfiles[cameraNameModel] : SydalinDefaultProfilePath;
            if (!string.IsNullOrEmpty(profileName))
            {
                var standardProfiles = GetStandardProfiles(cameraName, cameraModel);
                var recentProfiles = GetRecentProfiles();
                var standardProfile = standardProfiles.FirstOrDefault(x => Path.GetFileNameWithoutExtension(x) == profileName);
                if (standardProfile != null)
                    return standardProfile;
                var recentProfile = recentProfiles.FirstOrDefault(x => Path.GetFileNameWithoutExtension(x) == profileName);
                if (recentProfile != null)
                    return recentProfile;
             }

            return profileName;
        }

        #region Init methods

        private static void InitPathes()
        {
            InitCameraProfilesPath();

            // The user's application data folder, used for _userPath.
            var commonAppPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            _standardPath = Path.Combine(_standardPathesStart, _adobeAdobeStandardPathAddition);
            _specificPath = Path.Combine(_standardPathesStart, _adobeCameraSpecificPathAddition);
            _userPath = Path.Combine(commonAppPath, _adobeCameraProfilesPathAddition);

            // IPathsProvider must be registered in the container before this class is first
            // touched.
            var pathsProvider = IOContainer.Instance.Resolve<IPathsProvider>();
            _recentPath = Path.Combine(pathsProvider.GetAppSettingsFolder(), _recentCameraProfilesPathAddition);
            _defaultsPath = Path.Combine(pathsProvider.GetAppSettingsFolder(), _defaultProfilesSettingsFile);
            // The recent folder is created here so that copies and extractions always have a
            // destination.
            if (!Directory.Exists(_recentPath))
                Directory.CreateDirectory(_recentPath);
        }

        /// <summary>
        /// Picks the shared profiles root. The common application data location is preferred.
        /// Otherwise the code searches the vendor folder under Program Files for directories
        /// matching the pattern, takes a Resources subfolder and then its CameraProfiles subfolder.
        /// If any step finds nothing, the first, non-existent path stays in place, and the later
        /// Directory.Exists checks simply find no profiles.
        /// </summary>
        private static void InitCameraProfilesPath()
        {
            _standardPathesStart = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _adobeCameraProfilesPathAddition);
            if (Directory.Exists(_standardPathesStart))
                return;

            var commonAppPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Adobe");
            if (!Directory.Exists(commonAppPath))
                return;

            var commonAppDirs = Directory.GetDirectories(commonAppPath, "*Lightroom*");
            if (commonAppDirs.Count() == 0)
                return;

            var resourcesPath = string.Empty;
            // Later matches overwrite resourcesPath, so the last directory that has a Resources
            // subfolder wins.
            for (var i = 0; i < commonAppDirs.Count(); i++)
            {
                var subDir = Directory.GetDirectories(commonAppDirs[i], "Resources");
                if (subDir.Count() != 0)
                    resourcesPath = subDir[0];
            }

            if (string.IsNullOrEmpty(resourcesPath))
                return;

            var commonAppSubDirs = Directory.GetDirectories(resourcesPath, "CameraProfiles");
            if (commonAppSubDirs.Count() == 0)
                return;

            _standardPathesStart = commonAppSubDirs[0];
        }

        private static void InitStandardProfiles()
        {
            if (Directory.Exists(_standardPath))
            {
                foreach (var filePath in GetDcpFilesFromFolder(_standardPath))
                {
                    // The key is the canonized full file name, extension included, which is the
                    // form that GetStandardProfiles builds.
                    var fileName = DCPHelper.GetCanonizedDcpName(new FileInfo(filePath).Name);
                    _standardProfiles.Add(fileName, filePath);
                }
            }
        }

        private static void InitSpecificPathes()
        {
            if (Directory.Exists(_specificPath))
            {
                foreach (var dir in Directory.GetDirectories(_specificPath))
                {
                    var dirName = DCPHelper.GetCanonizedDcpName(new DirectoryInfo(dir).Name);
                    _specificPathes.Add(dirName, dir);
                }
            }
        }

        private static void InitRecentProfiles()
        {
            // A missing recent folder gives an empty sequence instead of throwing.
            var profiles = GetDcpFilesFromFolder(_recentPath);
            _recentProfiles.AddRange(profiles);
        }

        private static IEnumerable<string> GetDcpFilesFromFolder(string path)
        {
            return !Directory.Exists(path) ? new string[]{} : Directory.GetFiles(path, "*" + _dcpFileExtension);
        }

        #endregion

        #region Default profiles settings

        /// <summary>
        /// A missing file leaves the defaults empty and does not count as a failure. For each
        /// camera only the first entry is kept, and entries with an empty file name are dropped.
        /// Any read or parse error is logged and sets _defaultProfilesLoadFailed.
        /// </summary>
        private static void LoadDefaultProfiles()
        {
            if (!File.Exists(_defaultsPath))
                return;

            try
            {
                var profiles = EncodingHelper.FromXmlString<List<DCPDefault>>(File.ReadAllText(_defaultsPath));
                // The defaults are cleared only after parsing succeeds, so a parse error leaves
                // the current contents in place.
                _defaultProfiles.Clear();
                foreach (var dcp in profiles)
                {
                    if (_defaultProfiles.ContainsKey(dcp.CanonizedCameraNameModel))
                        continue;

                    if (!string.IsNullOrEmpty(dcp.DefaultDcpFileName))
                        _defaultProfiles.Add(dcp.CanonizedCameraNameModel, dcp.DefaultDcpFileName);
                }
            }
            catch (Exception exception)
            {
                Log.Warning(exception);
                _defaultProfilesLoadFailed = true;
                // Escape if settings file is absent or incorrect.
            }
        }

        /// <summary>
        /// Writes the whole dictionary as an XML list, replacing the file. Errors are logged and
        /// swallowed, so the in-memory defaults stay in effect even if the write fails.
        /// </summary>
        private static void SaveDefaultProfiles()
        {
            try
            {
                var profiles = new List<DCPDefault>();
                foreach (var profile in _defaultProfiles)
                {
                    profiles.Add(new DCPDefault(profile.Key, profile.Value));
                }

                var profilesString = EncodingHelper.ToXmlString(profiles);
                File.WriteAllText(_defaultsPath, profilesString);
            }
            catch (Exception exception)
            {
                Log.Warning(exception);
                // Escape if folder is absent or read only.
            }
        }

        #endregion
    }
}
