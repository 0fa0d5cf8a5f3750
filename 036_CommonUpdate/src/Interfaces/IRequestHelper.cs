namespace Common.Update.Interfaces;

/// <summary>
/// Talks to the update server: the newest version, its description and the installer download.
/// </summary>
public interface IRequestHelper
{
    Action<double> ProgressChanged { get; set; }

    Action<double> LoadingStarted { get; set; }

    Action<bool> LoadingFinished { get; set; }

    /// <summary>
    /// The newest version the update server offers; empty when it could not be read.
    /// </summary>
    string GetActualVersion();

    string GetUpdateDescription();

    void DownloadApplicationAsync();

    /// <summary>
    /// Stops a running download.
    /// </summary>
    void FinishUpdate();

    /// <summary>
    /// Where the downloaded installer is stored.
    /// </summary>
    string GetDownloadPath();
}
