/*
 * Maps each crop mode to the label shown for it. Labels are fixed names, aspect ratios written as
 * "width : height", a user ratio built from the supplied dimensions, or the enum name for anything
 * unlisted. The ToString overload only forwards to GetCropModeName, so both return the same text.
 */
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Extensions;

public static class CropModeEnumExtension
{
    /// <summary>
    /// isFullName affects only Mode_Custom, and width and height are read only for Mode_User_Ratio,
    /// so every other mode ignores these arguments.
    /// </summary>
    public static string GetCropModeName(this CropModeEnum cropMode, bool isFullName = false,
        double? width = null, double? height = null)
    {
        switch (cropMode)
        {
            case CropModeEnum.Mode_Free:
                return "Free";
            case CropModeEnum.Mode_Original:
                return "Original";
            case CropModeEnum.Mode_Transposed:
                return "Transposed";
            case CropModeEnum.Mode_FacebookCover:
                return "Facebook Cover";
            case CropModeEnum.Mode_FacebookFeed:
                return "Facebook Feed";
            case CropModeEnum.Mode_Custom:
                return isFullName ? "Enter Custom ..." : "Custom";
            case CropModeEnum.Mode_21_9:
                return "21 : 9";
            case CropModeEnum.Mode_16_10:
                return "16 : 10";
            case CropModeEnum.Mode_16_9:
                return "16 : 9";
            // The enum name drops the decimal point, and the label shows it as 8.5.
            case CropModeEnum.Mode_11_85:
                return "11 : 8.5";
            case CropModeEnum.Mode_7_5:
                return "7 : 5";
            case CropModeEnum.Mode_5_4:
                return "5 : 4";
            case CropModeEnum.Mode_4_3:
                return "4 : 3";
            case CropModeEnum.Mode_3_2:
                return "3 : 2";
            case CropModeEnum.Mode_1_1:
                var squareSuffix = "Square";
                // Yields "1 : 1 (Square)".
                return "1 : 1 (" + squareSuffix + ")";
            case CropModeEnum.Mode_2_3:
                return "2 : 3";
            case CropModeEnum.Mode_3_4:
                return "3 : 4";
            case CropModeEnum.Mode_4_5:
                return "4 : 5";
            case CropModeEnum.Mode_5_7:
                return "5 : 7";
            case CropModeEnum.Mode_85_11:
                return "8.5 : 11";
            case CropModeEnum.Mode_9_16:
                return "9 : 16";
            case CropModeEnum.Mode_10_16:
                return "10 : 16";
            case CropModeEnum.Mode_9_21:
                return "9 : 21";
            case CropModeEnum.Mode_User_Ratio:
                // Both dimensions are required. Width 4 and height 3 give "4 : 3", and fractional
                // values use default double formatting under the current culture, e.g. "1.5 : 1".
                // If either dimension is missing, the label falls back to "Mode_User_Ratio".
                return width.HasValue && height.HasValue
                    ? $"{width} : {height}"
                    : cropMode.ToString();
            // The crop surface's print ratios: a landscape one is wider than tall, a portrait one
            // taller than wide, e.g. RatioLanscape_2_3 is 3 : 2 and RatioPortrait_2_3 is 2 : 3.
            case CropModeEnum.RatioLanscape_3_5:
                return "5 : 3";
            case CropModeEnum.RatioLanscape_2_3:
                return "3 : 2";
            case CropModeEnum.RatioLanscape_4_6:
                return "6 : 4";
            case CropModeEnum.RatioLanscape_5_7:
                return "7 : 5";
            case CropModeEnum.RatioLanscape_10_14:
                return "14 : 10";
            case CropModeEnum.RatioLanscape_3_4:
                return "4 : 3";
            case CropModeEnum.RatioLanscape_6_8:
                return "8 : 6";
            case CropModeEnum.RatioLanscape_14_18:
                return "18 : 14";
            case CropModeEnum.RatioLanscape_11_14:
                return "14 : 11";
            case CropModeEnum.RatioLanscape_16_19:
                return "19 : 16";
            case CropModeEnum.RatioPortrait_2_3:
                return "2 : 3";
            case CropModeEnum.RatioPortrait_5_7:
                return "5 : 7";
            case CropModeEnum.RatioPortrait_10_14:
                return "10 : 14";
            case CropModeEnum.RatioPortrait_3_4:
                return "3 : 4";
            case CropModeEnum.RatioPortrait_6_8:
                return "6 : 8";
            case CropModeEnum.RatioPortrait_14_18:
                return "14 : 18";
            case CropModeEnum.RatioPortrait_11_14:
                return "11 : 14";
            case CropModeEnum.RatioPortrait_8_10:
                return "8 : 10";
            case CropModeEnum.RatioPortrait_16_19:
                return "16 : 19";
            default:
                // Unlisted modes fall back to the enum member name, so any new member still gets a
                // non-empty label.
                return cropMode.ToString();
        }
    }

    /// <summary>
    /// An argument-free cropMode.ToString() binds to Enum.ToString, because instance methods win
    /// over extensions. This overload is reached only when an argument the Enum overloads cannot
    /// take is passed, e.g. cropMode.ToString(true).
    /// </summary>
    public static string ToString(this CropModeEnum cropMode, bool isFullName = false,
        double? width = null, double? height = null)
    {
        return cropMode.GetCropModeName(isFullName, width, height);
    }
}
