using Common.BatchProcessing.Helpers;
using Common.Core.MiplModels;
using MiplWrapper;

namespace Sydalin4.Tests.Batch
{
    public class BatchExposureTests
    {
        [Fact]
        public void The_EV_of_a_shot_comes_from_its_aperture_and_exposure_time_and_a_missing_one_counts_as_1()
        {
            Assert.Equal(12.97, new BatchExifData { FNumber = 8, ExposureTime = 1.0 / 125 }.CalcEV(), 2);
            // A -2/0/+2 bracket at the same aperture: each shot two stops from the next.
            double under = new BatchExifData { FNumber = 8, ExposureTime = 1.0 / 512 }.CalcEV();
            double normal = new BatchExifData { FNumber = 8, ExposureTime = 1.0 / 128 }.CalcEV();
            double over = new BatchExifData { FNumber = 8, ExposureTime = 1.0 / 32 }.CalcEV();
            Assert.Equal((2.0, 2.0), (Math.Round(under - normal, 6), Math.Round(normal - over, 6)));

            Assert.Equal(6, new BatchExifData { ExposureTime = 1.0 / 64 }.CalcEV(), 6);
            Assert.Equal(-2, new BatchExifData { FNumber = 2, ExposureTime = 16 }.CalcEV(), 6);
            Assert.Equal(2, new BatchExifData { FNumber = 2 }.CalcEV(), 6);
            Assert.Equal(0, new BatchExifData().CalcEV());
        }

        [Fact]
        public void A_bracket_reports_its_EV_range_and_the_middle_shot_or_the_mean_as_its_EV()
        {
            var odd = new List<KeyValuePair<string, float>> { new("/b/under.tif", -2), new("/b/mid.tif", 0.5f), new("/b/over.tif", 2) };
            var info = new ImageInfoModel().GetImageInfo(odd, null, CancellationToken.None);
            Assert.Equal((-2f, 2f, 0.5f), (info.MinEV, info.MaxEV, info.AvgEV));
            Assert.Equal(3, info.OriginalImagesCount);
            Assert.Equal("mid.tif", info.FileInfo.Name);

            var even = new List<KeyValuePair<string, float>> { new("/b/1.tif", -3), new("/b/2.tif", -1), new("/b/3.tif", 0), new("/b/4.tif", 2) };
            info = new ImageInfoModel().GetImageInfo(even, null, CancellationToken.None);
            Assert.Equal((-3f, 2f, -0.5f), (info.MinEV, info.MaxEV, info.AvgEV));
            Assert.Equal("2.tif", info.FileInfo.Name);
        }
    }
}
