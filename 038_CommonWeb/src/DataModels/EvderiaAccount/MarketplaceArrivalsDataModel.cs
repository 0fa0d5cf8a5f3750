/*
 * A JSON wrapper whose "presets" array is read into a list of arrivals.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Common.Web.DataModels.EvderiaAccount
{
    public class MarketplaceArrivalsDataModel
    {
        [JsonProperty("presets")]
        public List<MarketplaceArrivalDataModel> Presets { get; set; }
    }
}
