/*
 * Asset web pages; each Description attribute holds the page's string name.
 */
using System.ComponentModel;

namespace Common.Web.Enums
{
    public enum AssetWebPage
    {
        [Description("marketplace")]
        Marketplace,

        [Description("membership")]
        XMembership
    }
}
