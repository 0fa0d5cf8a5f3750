using Common.Crop.Converters;
using Common.Infrastructure.Enums;

namespace Sydalin4.Tests.Tools
{
    public class CropTests
    {
        [Fact]
        public void Crop_modes_are_named_by_ratio_and_portrait_ratios_are_the_landscape_ones_swapped()
        {
            var pairs = new[]
            {
                (CropModeEnum.WidescreenPhoto, CropModeEnum.PortraitPhoto),
                (CropModeEnum.StandartPhoto, CropModeEnum.MagazinePhoto),
                (CropModeEnum.MediumPhoto, CropModeEnum.MediumPortrait),
                (CropModeEnum.TraditionalPhoto, CropModeEnum.Portrait),
                (CropModeEnum.Letter, CropModeEnum.LetterPortrait),
                (CropModeEnum.Fullscreen, CropModeEnum.SExpressHD),
                (CropModeEnum.Widescreen, CropModeEnum.SExpressHD2),
                (CropModeEnum.Ultrawide, CropModeEnum.SExpressFullHD),
            };
            foreach (var (landscape, portrait) in pairs)
            {
                var sides = landscape.GetCropModeName().Split(" : ");
                Assert.Equal(sides[1] + " : " + sides[0], portrait.GetCropModeName());
            }

            Assert.Equal("3 : 2", CropModeEnum.WidescreenPhoto.GetCropModeName());
            Assert.Equal("1 : 1 (Square)", CropModeEnum.Square.GetCropModeName());
            Assert.Equal("Free", CropModeEnum.FreeForm.GetCropModeName());
            Assert.Equal("Custom", CropModeEnum.Custom.GetCropModeName());
            Assert.Equal("Enter Custom ...", CropModeEnum.Custom.GetCropModeName(isFullName: true));
            Assert.Equal("RatioPortrait_8_10", CropModeEnum.RatioPortrait_8_10.GetCropModeName());
        }
    }
}
