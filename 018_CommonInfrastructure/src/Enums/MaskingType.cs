/*
 * Lists mask kinds, each with a Description for its display text, except General and None, which
 * have none. Values follow declaration order, so Brush is 0 and the default, and None is last at
 * 10.
 */
using System.ComponentModel;

namespace Common.Infrastructure.Enums;

/// <seealso cref="global::Common.ImageProcessing.Base.Masks.MaskingType"/>
public enum MaskingType
{
    [Description("Brush")]
    Brush,

    [Description("Linear Gradient")]
    LinearGradient,

    [Description("Radial Gradient")]
    RadialGradient,

    [Description("Color")]
    ColorSelection,

    [Description("Luminosity")]
    Luminosity,

    [Description("Mask AI")]
    AiMask,

    [Description("Object Select AI")]
    AiObjectSelect,

    [Description("Portrait Background")]
    PortraitBackground,

    [Description("Background Removal AI")]
    BackgroundRemoval,

    /// <summary>
    /// Параметры маски не используются.
    /// </summary>
    General,
    None,
}
