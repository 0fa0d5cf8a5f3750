/*
 * Exposes the marketplace arrivals and a LoadTemplates method that takes an arrivals JSON string.
 */
using System.Collections.Generic;
using Common.Web.DataModels.EvderiaAccount;

namespace Common.Web.Interfaces
{
    public interface IMarketplaceLoader
    {
        List<MarketplaceArrivalDataModel> MarketplaceArrivals { get; }

        void LoadTemplates(string arrivalsJson);
    }
}
