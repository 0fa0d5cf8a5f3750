/*
 * Names the data fields attached to analytics events; each member except None carries a
 * Description attribute holding its display label.
 */
using System.ComponentModel;

namespace Common.Infrastructure.Enums.Analytics;

public enum AnalyticsEventAppData
{
    /// <summary>
    /// None has no Description and, as the first member, is the default value 0, so an unset field
    /// has no label.
    /// </summary>
    None,
    [Description("Preset Name")]
    PresetName,
    [Description("Mask Type")]
    MaskType,
    [Description("Mask Mode")]
    MaskMode,
    [Description("View Mode")]
    ViewMode,
    [Description("Help Option")]
    HelpOption,
    [Description("Images Quantity")]
    ImagesQuantity,
    [Description("Sorting Type")]
    SortingType,
    [Description("Grid Size")]
    GridSize,
    [Description("Flag Type")]
    FlagType,
    [Description("Aspect Ratio")]
    AspectRatio,
    [Description("Preset Value")]
    PresetValue,
    [Description("Profile Name")]
    ProfileName,
    [Description("Group Type")]
    GroupType,
    [Description("Iris Type")]
    IrisType,
    [Description("Texture Name")]
    TextureName,
    [Description("Light Source")]
    LightSource,
    [Description("Pattern Name")]
    PatternName,
    [Description("LUT Name")]
    LUTName,
    [Description("State")]
    State,
    /// <summary>
    /// This label is lowercase, unlike the others, so any text read from it keeps that casing.
    /// </summary>
    [Description("item")]
    Item
}
