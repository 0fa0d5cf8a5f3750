/*
 * Exercises how batch naming settings build export file names from a prefix, base and suffix
 * segment. The tests cover joining segments with underscores, counters, dates and letter case, and
 * numbering a name that is already taken in the export folder. Each test builds NamingSettings
 * from segments, then asks it for a name with or without the folder and extension.
 */
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Helpers;
using Common.BatchProcessing.Models.Settings;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Sydalin4.Tests.Batch
{
    public class BatchNamingTests
    {
        /// <summary>
        /// The value is set only when one is given, so otherwise the segment keeps whatever default
        /// its type gives it.
        /// </summary>
        private static NamingSegment Segment(NamingType type, string value = null)
        {
            var segment = new NamingSegment { Type = type };
            if (value != null)
            {
                segment.Value = value;
            }

            return segment;
        }

        [Fact]
        public void A_batch_file_name_joins_text_file_name_counter_and_date_and_the_counter_moves_once_per_file()
        {
            // The folder only builds the expected path; nothing is written there, so it need not
            // exist.
            string folder = Path.Combine(Path.GetTempPath(), "te-naming");
            var naming = new NamingSettings
            {
                Prefix = Segment(NamingType.CustomText, "Trip"),
                Base = Segment(NamingType.FileName),
                Suffix = Segment(NamingType.Counter, "7"),
                ExportDirectory = folder,
            };

            // The prefix text, the passed file name and the counter value 7 are joined with
            // underscores, the format adds .jpg, and the full name is placed under
            // ExportDirectory.
            Assert.Equal(Path.Combine(folder, "Trip_IMG_01_7.jpg"), naming.GetMaskedFullName("IMG_01", FileFormats.Jpeg));
            // One increment moves the counter from 7 to 8 for the next file.
            naming.IncrementCounter();
            Assert.Equal("Trip_IMG_02_8.jpg", naming.GetMaskedName("IMG_02", FileFormats.Jpeg));

            // A date segment carries the day the format was chosen, in the chosen layout.
            naming.Suffix = Segment(NamingType.Timestamp);
            // The layout is set after the type, on the segment already placed in the settings.
            naming.Suffix.Timestamp = TimestampFormat.mm_dd_yyyy;
            Assert.Equal("Trip_IMG_03_" + DateTime.Now.ToString("MM_dd_yyyy") + ".jpg", naming.GetMaskedName("IMG_03", FileFormats.Jpeg));
            naming.Suffix.Timestamp = TimestampFormat.ddmmyyyy;
            // The example name is the same name without any extension.
            Assert.Equal("Trip_IMG_03_" + DateTime.Now.ToString("ddMMyyyy"), naming.GetExampleName("IMG_03"));
        }

        [Fact]
        public void Empty_segments_add_no_separator_and_the_letter_case_spares_the_extension()
        {
            var naming = new NamingSettings
            {
                Prefix = Segment(NamingType.None),
                Base = Segment(NamingType.CustomText, "Holiday"),
                Suffix = Segment(NamingType.None),
                LetterCase = NamingLetterCase.UpperCase,
            };
            // The two None segments add neither text nor underscores, and upper case changes the
            // text but not the .jpg extension.
            Assert.Equal("HOLIDAY.jpg", naming.GetMaskedName("IMG_01", FileFormats.Jpeg));

            // With nothing from any segment the file's own name is used.
            naming.Base = Segment(NamingType.None);
            naming.LetterCase = NamingLetterCase.LowerCase;
            // With every segment empty, the passed name IMG_01 is used and then lowered.
            Assert.Equal("img_01.jpg", naming.GetMaskedName("IMG_01", FileFormats.Jpeg));
        }

        [Fact]
        public void A_counter_takes_only_numbers_and_starts_again_at_1_when_chosen_anew()
        {
            var counter = Segment(NamingType.Counter, "12");
            // A value that is not a number is not kept; the counter falls back to 1.
            counter.Value = "abc";
            Assert.Equal("1", counter.Value);

            counter.Value = "5";
            counter.Type = NamingType.CustomText;
            // Switching to another type and back restarts the counter at 1, dropping the 5.
            counter.Type = NamingType.Counter;
            Assert.Equal("1", counter.Value);

            // Only counter segments move.
            var naming = new NamingSettings
            {
                Prefix = Segment(NamingType.CustomText, "3"),
                Base = Segment(NamingType.Counter, "3"),
                Suffix = Segment(NamingType.None),
            };
            naming.IncrementCounter();
            // Only the Base counter moves from 3 to 4, while the prefix text 3 stays; the passed
            // name x is unused because no segment takes the file name.
            Assert.Equal("3_4", naming.GetExampleName("x"));
        }

        [Fact]
        public void Keeping_both_files_numbers_the_new_name_past_every_taken_one()
        {
            // Each run gets a unique folder, so files left by another run can't shift the
            // numbering.
            string folder = Path.Combine(Path.GetTempPath(), "te-keepboth-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var naming = new NamingSettings
                {
                    Prefix = Segment(NamingType.None),
                    Base = Segment(NamingType.FileName),
                    Suffix = Segment(NamingType.None),
                    ExportDirectory = folder,
                };
                // Even with no a.jpg on disk, the keep-both name starts at (0).
                Assert.Equal(Path.Combine(folder, "a(0).jpg"), naming.GetNewMaskedFullName("a", FileFormats.Jpeg));

                File.WriteAllText(Path.Combine(folder, "a(0).jpg"), "x");
                File.WriteAllText(Path.Combine(folder, "a(1).jpg"), "x");
                // With (0) and (1) taken, the next free number, 2, is used.
                Assert.Equal(Path.Combine(folder, "a(2).jpg"), naming.GetNewMaskedFullName("a", FileFormats.Jpeg));

                // A name made without the file's own name is numbered as well.
                naming.Base = Segment(NamingType.CustomText, "Trip");
                File.WriteAllText(Path.Combine(folder, "Trip.jpg"), "x");
                // Run on a worker with a 10 second limit, so the test fails rather than blocks if
                // no name comes back in time.
                var numbered = Task.Run(() => naming.GetNewMaskedFullName("a", FileFormats.Jpeg));
                Assert.True(numbered.Wait(TimeSpan.FromSeconds(10)));
                // The name comes from the text Trip alone, and Trip.jpg is taken, so it gets (0).
                Assert.Equal(Path.Combine(folder, "Trip(0).jpg"), numbered.Result);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
