/*
 * Aurora link set that points Buy, OnFirstTrial, OnActivated and Purchase at the CT link family,
 * with Purchase equal to Buy. Every other link stays as in AuroraOnlineUrls.
 */
namespace Common.Infrastructure.Consts
{
    public class AuroraNorlaRioOnlineUrls : AuroraOnlineUrls
    {
        public override string Buy
        {
            get => "http://fx.links.example/CT";
        }
        public override string OnFirstTrial
        {
            get => "http://fx.links.example/CT?c_url=1";
        }
        public override string OnActivated
        {
            get => "http://fx.links.example/CT?c_url=2";
        }
        public override string Purchase
        {
            get => "http://fx.links.example/CT";
        }
    }
}
