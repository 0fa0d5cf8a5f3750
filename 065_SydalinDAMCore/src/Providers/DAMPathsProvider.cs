/*
 * Computes every application path on demand from three roots: the roaming application-data folder
 * joined with GetApplicationDataFolderName, the executable's base directory, and the system temp
 * and Pictures folders. Nothing is created or checked on disk, and each getter rebuilds its string
 * on every call. Data-folder paths (settings, workspaces, presets, cache, logs, purchased and
 * membership content, custom signatures, share storage) follow the overridable folder name.
 * Executable-based paths (standard workspaces, scenarios, profiles, default signatures, light
 * textures) do not. A subclass that overrides the folder name therefore moves all user data and
 * the temp directory, but none of the bundled folders.
 */
using System;
using System.IO;
using System.Reflection;
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Providers
{
    /// <summary>
    /// Application folders under the user's application data folder, named after the application.
    /// </summary>
    public class DAMPathsProvider : IDAMPathsProvider
    {
        protected readonly string ApplicationName;

        public DAMPathsProvider(string applicationName)
        {
            ApplicationName = applicationName;
            // The catalog provider gets the raw application name, not
            // GetApplicationDataFolderName, so overriding that method does not change the
            // catalog's paths; the Pictures folder is read once, here.
            CatalogPathsProvider = new DAMCatalogPathsProvider(applicationName, GetPicturesFolderPath());
        }

        public IDAMCatalogPathsProvider CatalogPathsProvider { get; }

        public string ResourcesDirectoryName => "Resources";
        public string HistoryStepExtension => ".history";
        public string ResourcesBackupExtension => ".resbak";
        public string StatesBackupExtension => ".statebak";
        public string SydalinBackupExtension => ".sydalinbak";

        /// <summary>
        /// Virtual so a subclass can rename the data folder: with the name "App" the data lives in
        /// &lt;ApplicationData&gt;\App, and a subclass that appends " Plugin" moves it to
        /// &lt;ApplicationData&gt;\App Plugin.
        /// </summary>
        public virtual string GetApplicationDataFolderName() => ApplicationName;
        public string GetSystemAppDataFolderPath() => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        public string GetDataFolderPath() => Path.Combine(GetSystemAppDataFolderPath(), GetApplicationDataFolderName());
        public string GetAppSettingsFolder() => Path.Combine(GetDataFolderPath(), "Settings");
        public string GetWorkspacesFolderPath() => Path.Combine(GetDataFolderPath(), "Workspaces");
        /// <summary>
        /// Uses the same folder name as GetWorkspacesFolderPath but sits under the executable's
        /// directory, so the shipped workspaces and the user's workspaces are kept in separate
        /// places.
        /// </summary>
        public string GetStandardWorkspacesFolderPath() => Path.Combine(GetExecutingFolderPath(), "Workspaces");
        public string GetUserPresetsPath() => Path.Combine(GetDataFolderPath(), "UserPresets");
        public string GetExternalPresetsPath() => Path.Combine(GetDataFolderPath(), "ExternalPresets");
        public string GetScenariosFolderPath() => Path.Combine(GetExecutingFolderPath(), "Scenarios");
        public string GetPerformanceOutputFilePath() => Path.Combine(GetDataFolderPath(), "Logs", "performance.log");
        public string GetPicturesFolderPath() => Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        public string[] GetTempDirectories() => new[] { Path.Combine(Path.GetTempPath(), GetApplicationDataFolderName()) };
        public string GetCacheFolderPath() => Path.Combine(GetDataFolderPath(), "Cache");
        public string GetExecutingFolderPath() => AppContext.BaseDirectory;
        public string GetProfilesFolderPath() => Path.Combine(GetExecutingFolderPath(), "Profiles");
        /// <summary>
        /// ProcessPath can be null on some hosts; the entry assembly's location is the fallback,
        /// and the result is null when that is missing too.
        /// </summary>
        public string GetAppExeFullPath() => Environment.ProcessPath ?? Assembly.GetEntryAssembly()?.Location;
        public string GetDebugSettingFilePath() => Path.Combine(GetAppSettingsFolder(), "DebugSettings.json");
        public string GetPurchasedLutsFolderPath() => Path.Combine(GetDataFolderPath(), "Purchased", "Luts");
        public string GetPurchasedSkiesFolderPath() => Path.Combine(GetDataFolderPath(), "Purchased", "Skies");
        public string GetPurchasedOverlaysFolderPath() => Path.Combine(GetDataFolderPath(), "Purchased", "Overlays");
        public string GetPurchasedTemplatesFolderPath() => Path.Combine(GetDataFolderPath(), "Purchased", "Templates");
        public string GetDefaultSignaturesFolderPath() => Path.Combine(GetExecutingFolderPath(), "Signatures");
        public string GetCustomSignaturesFolderPath() => Path.Combine(GetDataFolderPath(), "Signatures");
        public string GetDefaultLightTexturesFolderPath() => Path.Combine(GetExecutingFolderPath(), "LightTextures");
        public string GetDefaultShareStoragePath() => Path.Combine(GetDataFolderPath(), "Share");
        public string GetXMembershipLutsFolderPath() => Path.Combine(GetDataFolderPath(), "XMembership", "Luts");
        public string GetXMembershipSkiesFolderPath() => Path.Combine(GetDataFolderPath(), "XMembership", "Skies");
        public string GetXMembershipOverlaysFolderPath() => Path.Combine(GetDataFolderPath(), "XMembership", "Overlays");
        public string GetXMembershipTemplatesFolderPath() => Path.Combine(GetDataFolderPath(), "XMembership", "Templates");
    }
}
