/*
 * Asset kinds; each Description attribute holds the kind's lowercase string name.
 */
using System.ComponentModel;

namespace Common.Web.Enums
{
    public enum AssetType
    {
        [Description("sky")]
        Sky,

        [Description("layer")]
        Layer,

        [Description("lut")]
        Lut
    }
}
