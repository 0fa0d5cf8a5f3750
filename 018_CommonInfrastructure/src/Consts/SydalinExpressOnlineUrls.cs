namespace Common.Infrastructure.Consts
{
    /// <summary>
    /// Only the update source, installer and load-image links change. Purchase, menu and preset
    /// links stay those of Sydalin3OnlineUrls.
    /// </summary>
    public class SydalinExpressOnlineUrls : Sydalin3OnlineUrls
    {
        public override string UpdateServer => "https://sydalin2018express.updates.example";
        public override string UpdateInstaller => "Sydalin_Express_Setup.exe";
        public override string LoadImageTutorial => "http://fx.links.example/Cr";
        public override string LoadImageUserGuide => "http://fx.links.example/Cr?c_url=1";
        public override string LoadImageMorePresets => "http://fx.links.example/Cr?c_url=2";
    }
}
