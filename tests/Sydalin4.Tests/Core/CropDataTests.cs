using System.Drawing;
using Common.Core.Models;

namespace Sydalin4.Tests.Core
{
    public class CropDataTests
    {
        [Fact]
        public void Crop_location_flips_between_top_and_bottom_origin_and_round_trips_with_the_angle()
        {
            var image = new Size(1000, 800);
            var crop = new Size(400, 300);

            var document = CropDataConverter.CropLocationToDocument(10, new Point(50, 100), image, crop);
            Assert.Equal(new Point(50, 400), document);
            Assert.Equal(new Point(50, 100), CropDataConverter.CropLocationFromDocument(-10, document, image, crop));
            Assert.Equal(10, CropDataConverter.AngleConvertFromDocument(CropDataConverter.AngleConvertToDocument(10)));
            Assert.Equal(-10, CropDataConverter.AngleConvertToDocument(10));
            Assert.Equal(new Point(250, 250), CropDataConverter.GetCenterCrop(crop, new Point(50, 100)));
        }
    }
}
