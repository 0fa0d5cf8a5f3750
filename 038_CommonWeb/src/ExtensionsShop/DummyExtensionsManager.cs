/*
 * Implements IExtensionsManager with no behaviour: lookups return empty collections or an empty
 * string, the void actions do nothing, and the install update returns an already completed task.
 */
using Common.Web.DataModels.Assets;
using Common.Web.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Common.Web.ExtensionsShop;

public class DummyExtensionsManager : IExtensionsManager
{
    /// <summary>
    /// Builds a new empty dictionary on each read, so separate callers never share one instance.
    /// </summary>
    public IReadOnlyDictionary<int, string> AssetsInstalledList => new Dictionary<int, string>();

    public event Action UpdateAssetsLocks;

    public List<AssetInfo> GetPurchasedMarketplaceAssets()
        => new List<AssetInfo>();

    public string GetUserConfigInfo(string userToken)
        => string.Empty;

    public void GoToShop()
    {
    }

    public void RaiseUpdateTemplates()
    {
    }

    public Task UpdateInstalledAssetAsync(AssetInstallInfo installInfo, string uid)
        => Task.CompletedTask;
}
