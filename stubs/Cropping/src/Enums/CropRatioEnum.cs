// Stand-in for the Cropping control library (a small working replacement, written for this project from the crop view model's calls): the crop ratios.
namespace Cropping.Enums
{
    public enum CropRatioEnum
    {
        Free,
        Square,
        Custom,
        RatioLanscape_2_3,
        RatioPortrait_2_3,
        RatioLanscape_3_4,
        RatioPortrait_3_4,
        RatioLanscape_3_5,
        RatioPortrait_3_5,
        RatioLanscape_4_6,
        RatioPortrait_4_6,
        RatioLanscape_5_7,
        RatioPortrait_5_7,
        RatioLanscape_6_8,
        RatioPortrait_6_8,
        RatioLanscape_8_10,
        RatioPortrait_8_10,
        RatioLanscape_10_14,
        RatioPortrait_10_14,
        RatioLanscape_11_14,
        RatioPortrait_11_14,
        RatioLanscape_14_18,
        RatioPortrait_14_18,
        RatioLanscape_16_19,
        RatioPortrait_16_19
    }
}
