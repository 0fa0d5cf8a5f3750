namespace Common.Web.Interfaces
{
    /// <summary>
    /// Browser callbacks that trigger extension and asset installs from web pages.
    /// </summary>
    public interface IExtensionsShowWebClient : IWebClient
    {
        /// <summary>
        /// Install extension from key.
        /// </summary>
        /// <param name="installedExtensionInfo">Extension link, and uid to install.</param>
        void HandleInstallExtension(string installedExtensionInfo);

        /// <summary>
        /// Install asset from key.
        /// </summary>
        /// <param name="installedAssetInfo">Asset installation link (html page).</param>
        void HandleInstallAsset(string installedAssetInfo);

        /// <summary>
        /// Perform check for updates for assets and extensions.
        /// </summary>
        void HandleCheckForUpdates();
    }
}
