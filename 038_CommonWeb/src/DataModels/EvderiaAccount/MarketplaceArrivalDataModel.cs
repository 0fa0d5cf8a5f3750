namespace Common.Web.DataModels.EvderiaAccount
{
    /// <summary>
    /// One newly arrived marketplace preset.
    /// </summary>
    public class MarketplaceArrivalDataModel
    {
    }
}
