/*
 * Checks CropDataConverter's mapping between crop positions measured from the top and the
 * document's positions measured from the bottom, its angle sign change and crop centre, and
 * CropHelper's rescaling of a recorded crop to a smaller canvas.
 */
using System.Drawing;
using Common.Core.DataModels;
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
            // Only y flips: 800 − 100 − 300 = 400, and x stays 50.
            Assert.Equal(new Point(50, 400), document);
            Assert.Equal(new Point(50, 100), CropDataConverter.CropLocationFromDocument(-10, document, image, crop));
            Assert.Equal(10, CropDataConverter.AngleConvertFromDocument(CropDataConverter.AngleConvertToDocument(10)));
            // The document stores the angle negated, so 10 becomes −10 and converting back
            // restores it.
            Assert.Equal(-10, CropDataConverter.AngleConvertToDocument(10));
            // Centre is location plus half the size: 50 + 200 = 250 and 100 + 150 = 250.
            Assert.Equal(new Point(250, 250), CropDataConverter.GetCenterCrop(crop, new Point(50, 100)));
        }

        /// <summary>
        /// A step's crop recorded on a larger canvas, rescaled as opening the step rescales it: the
        /// crop view places the frame by its centre.
        /// </summary>
        [Fact]
        public void A_crop_rescaled_to_a_new_canvas_keeps_its_centre_in_the_middle_of_the_frame()
        {
            var recorded = new CropAdjustment { CropSize = new Size(400, 300), CropLocation = new Point(50, 100), CropCenter = new Point(250, 250) };

            // From 1000×800 to 500×400 is a factor of 0.5 on both axes.
            var rescaled = CropHelper.ChangeCropCanvasSize(recorded, new Size(1000, 800), new Size(500, 400));

            Assert.Equal(new Size(200, 150), rescaled.CropSize);
            Assert.Equal(new Point(25, 50), rescaled.CropLocation);
            // Halving the recorded centre (250, 250) would give 125, 125, and so does the new
            // location plus half the new size: 25 + 100 and 50 + 75.
            Assert.Equal(new Point(125, 125), rescaled.CropCenter);
        }
    }
}
