namespace Common.Web.DataModels.Extensions;

/// <summary>
/// Link and UID of an extension to download and install.
/// </summary>
public class ExtensionInstallInfo
{
}
