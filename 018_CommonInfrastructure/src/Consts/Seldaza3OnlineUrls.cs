/*
 * Supplies the plugin purchase link, and the Aurora purchase link reuses the same address.
 */
namespace Common.Infrastructure.Consts
{
    public class Seldaza3OnlineUrls : OnlineUrlsBase, Interfaces.IOnlineUrlsMinimal, Interfaces.IOnlineUrlsBase
    {
        public string BuyFromPlugin => $"http://fx.vendor.example/CG?c_url=1";
        public string BuyAuroraFromPlugin => BuyFromPlugin;
    }
}
