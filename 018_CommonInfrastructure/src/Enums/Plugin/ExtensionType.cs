/*
 * Identifies plugin extension kinds with fixed values 0 to 5. For every kind except None,
 * EnumMember gives the string form used by serializers that honour it, and Description gives the
 * display text. DefaultValue marks None, which is also 0 and so the value of an unset field.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Common.Infrastructure.Enums.Plugin;

[DefaultValue(ExtensionType.None)]
public enum ExtensionType
{
    None = 0,
    /// <seealso cref="Sydalin_XMP_FocusStacking.XMPFSAPI.Manager.GetExtensionType"/>
    [EnumMember(Value = "FocusStacking")]
    [Description("Focus Stacking")]
    FocusStacking = 1,
    /// <seealso cref="HDR.Merge.XMP.API.Manager.GetExtensionType"/>
    [EnumMember(Value = "HDRMerge")]
    [Description("HDR Merge")]
    HdrMerge = 2,
    /// <seealso cref="UpscaleAI.Sydalin.XMP.API.Manager.GetExtensionType"/>
    [EnumMember(Value = "UpscaleAI")]
    [Description("Upscale")]
    Upscale = 3,
    /// <seealso cref="Sydalin_XMP_PanoStitching.XMPPANOAPI.Manager.GetExtensionType"/>
    [EnumMember(Value = "PanoramaStitching")]
    [Description("Panorama Stitching")]
    Panorama = 4,
    [EnumMember(Value = "PhotoRestoration")]
    [Description("Restoration")]
    PhotoRestoration = 5,
}
