/*
 * Aurora link set for the Express edition. It changes the update server and installer name, and
 * adds the upgrade-from-Express link that IOnlineUrlsCanUpgradeFromExpress requires.
 */
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Consts
{
    public class AuroraExpressOnlineUrls : AuroraOnlineUrls, IOnlineUrlsCanUpgradeFromExpress
    {
        public override string UpdateServer => "https://aurorahdr2018express.updates.example";
        public override string UpdateInstaller => "Aurora_Express_Setup.exe";
        public string UpgradeFromExpress => "http://fx.links.example/CV";
    }
}
