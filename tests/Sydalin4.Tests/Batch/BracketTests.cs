/*
 * Tests how shots are grouped into an HDR bracket. A fake EXIF reader describes each shot's size
 * and exposure, and the bracket model and bracket view model decide which shots join and in what
 * order.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using Common.BatchProcessing.Models;
using Common.BatchProcessing.ViewModels;
using Common.Core.MiplModels;
using MiplWrapper;

namespace Sydalin4.Tests.Batch
{
    public class BracketTests
    {
        /// <summary>The engine's EXIF reading, answered from the shots the test describes.</summary>
        private class Shots : IMiplExifReader
        {
            /// <summary>
            /// Holds the size and EXIF of each described path; any path not added here makes the
            /// lookups below throw KeyNotFoundException.
            /// </summary>
            public Dictionary<string, (Size Size, BatchExifData Exif)> Files { get; } = new();
            public int GetColorDepth(string fileName) => 8;
            public Size GetImageSize(string fileName) => Files[fileName].Size;
            public BatchExifData ReadBatchExif(string fileName) => Files[fileName].Exif;
            public ExifDataWrapper ReadMetadata(string path) => null;
        }

        /// <summary>
        /// A fixed base time, so shot times differ only by the seconds passed in.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2026, 5, 1, 10, 0, 0);

        private static HDRPreviewViewModel Shot(Shots shots, string path, int width, double exposureTime, int second)
        {
            // The shot is registered with the reader before its preview model is built. All shots
            // share the 4000 px height, aperture, ISO and the rest, so only width, file type,
            // exposure time and time taken set them apart.
            shots.Files[path] = (new Size(width, 4000), new BatchExifData
            {
                FNumber = 8, ExposureTime = exposureTime, ExposureBiasValue = 0, ISOSpeedRatings = 100,
                FocalLength = 35, ExposureProgram = 1, Orientation = 1, DateTimeOriginal = Start.AddSeconds(second)
            });
            return new HDRPreviewViewModel(new PreviewLoader(new MiplPreviewReader(null), null), new ExifLoader(shots), path, 200);
        }

        [Fact]
        public void A_bracket_rejects_a_shot_of_another_file_type_or_size_or_a_repeated_exposure()
        {
            var shots = new Shots();
            // The bracket starts with one TIFF, 6000 wide, exposed at 1/500 s and taken at second
            // 0.
            var bracket = new ObservableCollection<PreviewViewModel> { Shot(shots, "/b/1.tif", 6000, 1.0 / 500, 0) };
            var model = new BracketModel();

            // Refused: a JPEG.
            Assert.False(model.Add(bracket, Shot(shots, "/b/2.jpg", 6000, 1.0 / 125, 1)));
            // Refused: only 4000 wide.
            Assert.False(model.Add(bracket, Shot(shots, "/b/3.tif", 4000, 1.0 / 125, 1)));
            // Refused: the same 1/500 s exposure again.
            Assert.False(model.Add(bracket, Shot(shots, "/b/4.tif", 6000, 1.0 / 500, 1)));
            // This shot matches type and size and has a new exposure, but it was taken 60 seconds
            // later; it is refused as well.
            Assert.False(model.Add(bracket, Shot(shots, "/b/5.tif", 6000, 1.0 / 125, 60)));
            // None of the refused shots entered the collection.
            Assert.Single(bracket);
        }

        // A shot the loader's Add accepts is placed through the WPF dispatcher, which does not run here;
        // a drop on a bracket takes the model's other accepting path.
        [Fact]
        public void A_shot_dropped_on_a_bracket_of_its_size_and_file_type_joins_it_in_time_order()
        {
            var shots = new Shots();
            var bracket = new BracketViewModel(Shot(shots, "/b/2.tif", 6000, 1.0 / 125, 10));
            var earlier = Shot(shots, "/b/1.tif", 6000, 1.0 / 500, 0);
            var later = Shot(shots, "/b/3.tif", 6000, 1.0 / 30, 20);

            // The later shot is added first and the earlier one second, so the final order comes
            // from the shot times, not the order of adding.
            Assert.True(bracket.ManualAdd(later));
            Assert.True(bracket.ManualAdd(earlier));
            // A JPEG is refused on this path too.
            Assert.False(bracket.ManualAdd(Shot(shots, "/b/4.jpg", 6000, 1.0 / 30, 30)));

            Assert.Equal(new[] { "/b/1.tif", "/b/2.tif", "/b/3.tif" }, bracket.Images.Select(i => i.FullName));
        }
    }
}
