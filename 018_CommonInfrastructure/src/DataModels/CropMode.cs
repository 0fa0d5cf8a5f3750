using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;

namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// A crop ratio mode; the custom width and height matter for the user ratio only.
    /// </summary>
    public class CropMode
    {
        public CropMode(CropModeEnum mode, double customModeWidth, double customModeHeight)
        {
            Mode = mode;
            CustomModeWidth = customModeWidth;
            CustomModeHeight = customModeHeight;
        }

        public CropModeEnum Mode { get; }

        public double CustomModeWidth { get; }

        public double CustomModeHeight { get; }

        public string GetCropModeName(bool isFullName)
        {
            return Mode.GetCropModeName(isFullName, CustomModeWidth, CustomModeHeight);
        }
    }
}
