using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Web.DataModels.Assets;
using Common.Web.Enums;

namespace Common.Web.Interfaces
{
    /// <summary>
    /// Downloads and installs marketplace assets and reports progress through events.
    /// </summary>
    public interface IAssetsLoader
    {
        /// <summary>
        /// Called upon asset installation finished.
        /// </summary>
        event Action<AssetWebType, AssetWebPage> AssetLoaded;

        /// <summary>
        /// Called upon template for purchase installation finished.
        /// </summary>
        event Action<AssetType> PurchaseAssetLoaded;

        /// <summary>
        /// Called upon asset download finished.
        /// </summary>
        event Action<string> AssetDownloadFinished;

        /// <summary>
        /// Called upon asset download failed.
        /// </summary>
        event Action<string> AssetDownloadFailed;

        /// <summary>
        /// Gets a boolean indicating whether there is any asset download in progress or not.
        /// </summary>
        bool IsDownloadInProgress { get; }

        /// <summary>
        /// Returns all marketplace assets.
        /// </summary>
        /// <returns>A list of marketplace asset infos.</returns>
        List<AssetInfo> GetPurchasedMarketplaceAssets();

        /// <summary>
        /// Download and install asset by it's info.
        /// </summary>
        /// <param name="installInfo">Asset link and UID.</param>
        Task InstallAssetAsync(AssetInstallInfo installInfo);

        /// <summary>
        /// Discards currently executed downloads and deletes downloaded files.
        /// </summary>
        void DiscardDownloads();

        /// <summary>
        /// Install asset from disk.
        /// </summary>
        /// <param name="path">Path to arch.</param>
        Task InstallAssetFromDiskAsync(string path);
    }
}
