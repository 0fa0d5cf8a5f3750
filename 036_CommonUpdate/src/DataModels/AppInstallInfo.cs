namespace Common.Update.DataModels;

/// <summary>
/// What the update server answers: the newest version and where its description and installer
/// info are.
/// </summary>
[Serializable]
public class AppInstallInfo
{
    public string? Version { get; set; }

    public string? DescriptionUrl { get; set; }

    public string? InstallerInfoUrl { get; set; }

    /// <summary>
    /// False until a version has been read.
    /// </summary>
    public bool IsValid()
    {
        return !string.IsNullOrEmpty(Version);
    }
}
