/*
 * Contract for the state of extensions, filters and marketplace assets. Many tools expose an
 * availability flag, some an installed flag as well, and change events let consumers react without
 * polling. The Raise methods let other code trigger those events. The update methods take install
 * info objects that name what to download and install.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using Common.Web.DataModels.Assets;
using Common.Web.DataModels.Extensions;

namespace Common.Web.Interfaces
{
    public interface IExtensionsManager
    {
        /// <summary>
        /// Installed events and AvailabilityChanged events are separate members, so a consumer that
        /// needs both kinds of change must subscribe to each.
        /// </summary>
        event Action HDRMergeInstalled;
        event Action FocusStackingInstalled;
        event Action UpscaleInstalled;
        event Action PanoramaInstalled;
        event Action FiltersInstalled;
        event Action UpdateAssetsLocks;
        event Action BackgroundRemovalInstalled;
        event Action GenEraseAvailabilityChanged;
        event Action GenSwapAvailabilityChanged;
        event Action GenExpandAvailabilityChanged;
        event Action AutoDevelopAvailabilityChanged;
        event Action PhotoRestorationAvailabilityChanged;
        event Action PaidFiltersAvailabilityChanged;
        event Action AiAssistantAvailabilityChanged;

        /// <summary>
        /// Installed and Available are separate flags; a caller should read the one it needs rather
        /// than assume that one implies the other.
        /// </summary>
        bool IsHDRMergeInstalled { get; }

        bool IsFocusStackingInstalled { get; }

        bool IsUpscaleInstalled { get; }

        bool IsPanoramaInstalled { get; }

        bool IsHDRMergeAvailable { get; }

        bool IsFocusStackingAvailable { get; }

        bool IsUpscaleAvailable { get; }

        bool IsPhotoRestorationAvailable { get; }

        bool IsPanoramaAvailable { get; }

        bool IsColorMaskingAvailable { get; }

        bool IsSmartSearchAvailable { get; }

        bool IsAutoDevelopAvailable { get; }

        bool IsBackgroundRemovalAvailable { get; }

        bool IsBackgroundRemovalInstalled { get; }

        bool IsAnyExtensionNotInstalled { get; }

        bool IsGenEraseAvailable { get; }

        bool IsGenExpandAvailable { get; }

        bool IsGenSwapAvailable { get; }

        bool IsAllExtentionAvailable { get; }

        public bool IsAIAssistantAvailable { get; }
        bool IsWebSpacesAvailable { get; }
        bool IsCrossDeviceEditingAvailable { get; }
        /// <summary>
        /// These are read-only views, so callers can inspect the filter lists but cannot change
        /// them.
        /// </summary>
        public IReadOnlyList<FilterType> FiltersInstalledList { get; }
        public IReadOnlyList<FilterType> FiltersAvailableList { get; }
        /// <summary>
        /// Maps integer keys to strings, and callers get it read-only.
        /// </summary>
        public IReadOnlyDictionary<int, string> AssetsInstalledList { get; }

        string GetUserConfigInfo(string userToken);

        /// <summary>
        /// Download and install extension by it's info.
        /// </summary>
        /// <param name="installInfo">Extension link and UID.</param>
        Task UpdateInstalledExtensionAsync(ExtensionInstallInfo installInfo);

        List<AssetInfo> GetPurchasedMarketplaceAssets();

        /// <summary>
        /// Takes a uid alongside the install info, unlike UpdateInstalledExtensionAsync.
        /// </summary>
        Task UpdateInstalledAssetAsync(AssetInstallInfo installInfo, string uid);

        /// <summary>
        /// Returns void, so there is no task to await.
        /// </summary>
        void RemoveInstalledAssetAsync(string uid);

        /// <summary>
        /// The Raise methods are public triggers for the events above, and any holder of this
        /// interface can call them.
        /// </summary>
        void RaiseHRDMergeInstalled();

        void RaiseFiltersInstalled();

        void RaiseFocusStackingInstalled();

        void RaiseUpscaleInstalled();

        void RaisePanoramaInstalled();

        void RaiseBackgroundRemovalInstalled();

        void RaiseUpdateTemplates();

        void RaiseGenEraseAvailabilityChanged();

        void RaiseGenSwapAvailabilityChanged();

        void RaiseGenExpandAvailabilityChanged();

        void RaisePhotoRestorationAvailabilityChanged();

        void GoToShop();

        void GoToMarketplaceShop(string presetCollectionGuid);

        /// <summary>
        /// A per-filter check that takes a FilterType, alongside FiltersAvailableList.
        /// </summary>
        bool IsFilterAvailable(FilterType filterType);
    }
}
