/*
 * UTM source and medium values, each with its lowercase Description text.
 */
using System.ComponentModel;

namespace Common.Enums.Analytics
{
    public enum UtmSource
    {
        [Description("upgrade")] Upgrade,
        [Description("referral")] Referral
    }

    public enum UtmMedium
    {
        [Description("in-app")] InApp
    }
}
