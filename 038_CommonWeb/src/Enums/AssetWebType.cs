/*
 * Asset web categories, with their string names held in Description attributes.
 */
using System.ComponentModel;

namespace Common.Web.Enums
{
    public enum AssetWebType
    {
        [Description("skies")]
        Skies,

        [Description("templates")]
        Templates,

        /// <summary>
        /// The member is named Layers, but its string is overlays.
        /// </summary>
        [Description("overlays")]
        Layers,

        [Description("luts")]
        Luts
    }
}
