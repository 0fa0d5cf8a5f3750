/*
 * Checks the exposure value that batch EXIF data computes from aperture and shutter time,
 * including the two-stop spacing of a bracket and shots that lack one or both values.
 */
using Common.BatchProcessing.Helpers;
using MiplWrapper;

namespace Sydalin4.Tests.Batch
{
    public class BatchExposureTests
    {
        [Fact]
        public void The_EV_of_a_shot_comes_from_its_aperture_and_exposure_time_and_a_missing_one_counts_as_1()
        {
            // The expected numbers fit log2(FNumber² / ExposureTime): 8² × 125 = 8000, whose log2
            // is about 12.97.
            Assert.Equal(12.97, new BatchExifData { FNumber = 8, ExposureTime = 1.0 / 125 }.CalcEV(), 2);
            // A -2/0/+2 bracket at the same aperture: each shot two stops from the next.
            double under = new BatchExifData { FNumber = 8, ExposureTime = 1.0 / 512 }.CalcEV();
            double normal = new BatchExifData { FNumber = 8, ExposureTime = 1.0 / 128 }.CalcEV();
            double over = new BatchExifData { FNumber = 8, ExposureTime = 1.0 / 32 }.CalcEV();
            // Traced the same way, the three shots give 15, 13 and 11, so both gaps are exactly 2;
            // rounding to six places absorbs floating-point noise.
            Assert.Equal((2.0, 2.0), (Math.Round(under - normal, 6), Math.Round(normal - over, 6)));

            // With FNumber missing, log2(1 × 64) = 6; below that, log2(4 / 16) = -2, then log2(4 /
            // 1) = 2 with no time, and 0 with neither value.
            Assert.Equal(6, new BatchExifData { ExposureTime = 1.0 / 64 }.CalcEV(), 6);
            Assert.Equal(-2, new BatchExifData { FNumber = 2, ExposureTime = 16 }.CalcEV(), 6);
            Assert.Equal(2, new BatchExifData { FNumber = 2 }.CalcEV(), 6);
            Assert.Equal(0, new BatchExifData().CalcEV());
        }
    }
}
