namespace Common.Update.DataModels;

/// <summary>
/// Where the installer of the newest version is downloaded from.
/// </summary>
[Serializable]
public class InstallerInfo
{
    public string? InstallerUrl { get; set; }

    /// <summary>
    /// False until an installer address has been read.
    /// </summary>
    public bool IsValid()
    {
        return !string.IsNullOrEmpty(InstallerUrl);
    }
}
