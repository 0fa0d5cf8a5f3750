/*
 * Maps each crop mode to a short display label and adds a second extension that passes that label
 * through Translate. Named presets get words, aspect-ratio presets get a width : height string,
 * and Custom has a longer form chosen by isFullName.
 */
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;

namespace Common.Crop.Converters
{
    public static class CropModeEnumExtension
    {
        /// <summary>
        /// Any enum value without a case falls through to the enum's own name, so the method never
        /// returns null.
        /// </summary>
        public static string GetCropModeName(this CropModeEnum cropMode, bool isFullName = false)
        {
            switch (cropMode)
            {
                case CropModeEnum.FreeForm:
                    return "Free";
                case CropModeEnum.Original:
                    return "Original";
                case CropModeEnum.Transposed:
                    return "Transposed";
                case CropModeEnum.FacebookCover:
                    return "Facebook Cover";
                case CropModeEnum.FacebookFeed:
                    return "Facebook Feed";
                case CropModeEnum.Custom:
                    // Only Custom reads isFullName, and every other case ignores it: true gives
                    // Enter Custom ... and false gives Custom.
                    return isFullName ? "Enter Custom ..." : "Custom";
                case CropModeEnum.Ultrawide:
                    return "21 : 9";
                case CropModeEnum.Widescreen:
                    return "16 : 10";
                case CropModeEnum.Fullscreen:
                    return "16 : 9";
                case CropModeEnum.Letter:
                    return "11 : 8.5";
                case CropModeEnum.TraditionalPhoto:
                    return "7 : 5";
                case CropModeEnum.MediumPhoto:
                    return "5 : 4";
                case CropModeEnum.StandartPhoto:
                    return "4 : 3";
                case CropModeEnum.WidescreenPhoto:
                    return "3 : 2";
                case CropModeEnum.Square:
                    string square = "Square";
                    // The ratio and the word are joined first, so Translate receives the whole 1 :
                    // 1 (Square) string.
                    return "1 : 1 (" + square + ")";
                case CropModeEnum.PortraitPhoto:
                    return "2 : 3";
                case CropModeEnum.MagazinePhoto:
                    return "3 : 4";
                case CropModeEnum.MediumPortrait:
                    return "4 : 5";
                case CropModeEnum.Portrait:
                    return "5 : 7";
                case CropModeEnum.LetterPortrait:
                    return "8.5 : 11";
                case CropModeEnum.SExpressHD:
                    return "9 : 16";
                case CropModeEnum.SExpressHD2:
                    return "10 : 16";
                case CropModeEnum.SExpressFullHD:
                    return "9 : 21";
            }

            return cropMode.ToString();
        }

        /// <summary>
        /// Enum already has a parameterless ToString, so cropMode.ToString() still calls the enum
        /// method. This extension is picked only when the bool argument is passed or when it is
        /// called as CropModeEnumExtension.ToString, as the converter does.
        /// </summary>
        public static string ToString(this CropModeEnum cropMode, bool isFullName = false)
        {
            return GetCropModeName(cropMode, isFullName).Translate();
        }
    }
}
