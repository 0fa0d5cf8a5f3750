/*
 * Holds the marketplace arrivals list, parsed from JSON by the account API helper. The list stays
 * null until non-empty JSON has been loaded.
 */
using System.Collections.Generic;
using Common.Web.DataModels.EvderiaAccount;
using Common.Web.Helpers;
using Common.Web.Interfaces;

namespace Common.Web.Models;

public class MarketplaceLoader : IMarketplaceLoader
{
    private readonly EvderiaAPIHelper _evderiaAPIHelper;

    private List<MarketplaceArrivalDataModel> _marketplaceArrivals;
    public List<MarketplaceArrivalDataModel> MarketplaceArrivals => _marketplaceArrivals;

    public MarketplaceLoader(EvderiaAPIHelper evderiaAPIHelper)
    {
        _evderiaAPIHelper = evderiaAPIHelper;
    }

    public void LoadTemplates(string arrivalsJson)
    {
        // Null or empty JSON leaves the earlier list in place instead of clearing it.
        if (!string.IsNullOrEmpty(arrivalsJson))
        {
            _marketplaceArrivals = _evderiaAPIHelper.GetMarketplaceArrivalsDataModel(arrivalsJson).Presets;
        }
    }
}
