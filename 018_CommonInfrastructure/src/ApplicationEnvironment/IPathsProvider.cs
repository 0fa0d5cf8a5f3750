/*
 * Contract for locating the folders, files and file extensions the application uses. These cover
 * settings, workspaces, presets, scenarios, caches, purchased and membership content, signatures,
 * light textures and backups, so callers ask for a location instead of building paths themselves.
 */
namespace Common.Infrastructure.ApplicationEnvironment {
  public interface IPathsProvider {
    string GetAppSettingsFolder();

    string GetWorkspacesFolderPath();

    string GetUserPresetsPath();

    string GetExternalPresetsPath();

    string GetScenariosFolderPath();

    /// <summary>
    /// Returns a folder name, whereas its neighbours return folder paths.
    /// </summary>
    string GetApplicationDataFolderName();

    string GetSystemAppDataFolderPath();

    string GetPerformanceOutputFilePath();

    string GetPicturesFolderPath();

    /// <summary>
    /// Returns several directories; each other getter returns a single path.
    /// </summary>
    string[] GetTempDirectories();

    string GetCacheFolderPath();

    string GetStandardWorkspacesFolderPath();

    string GetExecutingFolderPath();

    string GetProfilesFolderPath();

    string GetAppExeFullPath();

    string GetDebugSettingFilePath();

    string GetDataFolderPath();

    string GetPurchasedLutsFolderPath();

    string GetPurchasedSkiesFolderPath();

    string GetPurchasedOverlaysFolderPath();

    string GetDefaultSignaturesFolderPath();

    string GetCustomSignaturesFolderPath();

    string GetDefaultLightTexturesFolderPath();

    string GetDefaultShareStoragePath();

    string GetPurchasedTemplatesFolderPath();

    string GetXMembershipLutsFolderPath();

    string GetXMembershipSkiesFolderPath();

    string GetXMembershipOverlaysFolderPath();

    string GetXMembershipTemplatesFolderPath();

    /// <summary>
    /// A directory name rather than a full path.
    /// </summary>
    string ResourcesDirectoryName { get; }
    /// <summary>
    /// This and the three properties below supply file extensions, not folder locations.
    /// </summary>
    string HistoryStepExtension { get; }

    string ResourcesBackupExtension { get; }

    string StatesBackupExtension { get; }

    string SydalinBackupExtension { get; }
  }
}
