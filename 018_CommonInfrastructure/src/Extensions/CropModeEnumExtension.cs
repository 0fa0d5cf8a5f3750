using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Extensions;

public static class CropModeEnumExtension
{
    /// <summary>
    /// Gives the display label for a crop ratio; isFullName only changes the Custom label, and
    /// width and height are only used for the user ratio.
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
                // Both sizes are needed; for example 3 and 2 give "3 : 2". If either is missing,
                // the enum name is used instead.
                return width.HasValue && height.HasValue
                    ? $"{width} : {height}"
                    : cropMode.ToString();
            // Values with no label fall back to the enum name, so new modes still show something.
            default:
                return cropMode.ToString();
        }
    }

    /// <summary>
    /// Instance members win over extension methods, so this overload is reached only when at least
    /// one argument is passed.
    /// </summary>
    public static string ToString(this CropModeEnum cropMode, bool isFullName = false,
        double? width = null, double? height = null)
    {
        return cropMode.GetCropModeName(isFullName, width, height);
    }
}
