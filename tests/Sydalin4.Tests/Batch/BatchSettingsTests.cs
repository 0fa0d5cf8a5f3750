/*
 * Tests the batch settings model: the built-in web and mail presets, user presets saved as XML
 * files under a settings folder and read back, the last-used settings that seed the next batch,
 * and the check that drops non-image paths from a batch. Each test works in its own temp folder,
 * which is deleted afterwards if it was made.
 */
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Models;
using Common.BatchProcessing.Models.Settings;
using Common.Core.MiplModels;
using Common.Infrastructure.DataModels.Export.Enums;
using MiplWrapper;

namespace Sydalin4.Tests.Batch
{
    public class BatchSettingsTests
    {
        /// <summary>
        /// Batch data in which only the bracket flag is chosen.
        /// </summary>
        private static BatchData Data(bool bracketed = false) => new BatchData { BracketSettings = new BracketSettings { IsBracketed = bracketed } };

        /// <summary>
        /// Returns a unique path without creating it; the models make the folders they need.
        /// </summary>
        private static string NewFolder() => Path.Combine(Path.GetTempPath(), "te-batch-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void A_saved_settings_preset_is_listed_and_read_back_over_the_built_in_presets()
        {
            string folder = NewFolder();
            try
            {
                var model = new SettingsModel(Data(), folder);
                // With no preset ever saved, the listing is null rather than empty.
                Assert.Null(model.GetSettingsFiles());

                model.SetWebSettings();
                model.Data.Settings.NamingSettings.Prefix = new NamingSegment { Type = NamingType.CustomText, Value = "Trip" };
                model.Data.Settings.NamingSettings.Suffix.Value = "12";
                // The web preset, with a text prefix and a suffix value of 12, is stored as the
                // preset named web trip.
                Assert.True(model.SaveSettings("web trip"));

                // Loading the mail preset replaces the web values in memory, as the next asserts
                // confirm, so the read below must come from the saved file.
                model.SetMailSettings();
                Assert.Equal(70, model.Data.Settings.ExportSettings.Quality);
                Assert.Equal(NamingLetterCase.LowerCase, model.Data.Settings.NamingSettings.LetterCase);
                Assert.Equal((500, 400, ResizeTypes.Fit), (model.Data.Settings.ResizeSettings.Width, model.Data.Settings.ResizeSettings.Height, model.Data.Settings.ResizeSettings.ResizeType));

                // Only the saved user preset is listed, not the built-in ones.
                var preset = Assert.Single(model.GetSettingsFiles());
                Assert.Equal("web trip", preset.Name);
                Assert.True(model.ReadSettings(preset.Name));
                var read = model.Data.Settings;
                // 87, 1200 × 800 Fit and LeaveAsIs are the web values, now back over the mail ones
                // that were just loaded.
                Assert.Equal(87, read.ExportSettings.Quality);
                Assert.Equal((1200, 800, ResizeTypes.Fit), (read.ResizeSettings.Width, read.ResizeSettings.Height, read.ResizeSettings.ResizeType));
                Assert.Equal(NamingLetterCase.LeaveAsIs, read.NamingSettings.LetterCase);
                Assert.Equal("Trip", read.NamingSettings.Prefix.Value);
                Assert.Equal("12", read.NamingSettings.Suffix.Value);

                model.DeleteSettings(preset.Name);
                // Once a preset has been saved, deleting the last one leaves an empty list, not
                // null.
                Assert.Empty(model.GetSettingsFiles());
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void A_text_segment_keeps_its_text_through_save_and_read_whatever_date_layout_was_picked_before()
        {
            string folder = NewFolder();
            try
            {
                var model = new SettingsModel(Data(), folder);
                var prefix = new NamingSegment { Type = NamingType.Timestamp, Timestamp = TimestampFormat.dd_mm_yyyy };
                // The segment was a date one first; after switching to text, the earlier date
                // layout must neither replace nor drop the text on save or read.
                prefix.Type = NamingType.CustomText;
                prefix.Value = "Trip";
                model.Data.Settings.NamingSettings.Prefix = prefix;
                Assert.True(model.SaveSettings("dated"));

                Assert.True(model.ReadSettings("dated"));
                Assert.Equal("Trip", model.Data.Settings.NamingSettings.Prefix.Value);
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void The_last_used_settings_are_what_the_next_batch_starts_from()
        {
            string folder = NewFolder();
            try
            {
                var model = new SettingsModel(Data(), folder);
                // A new settings folder has no last-used settings.
                Assert.False(model.IsLastUsedAvaliable);
                model.SetMailSettings();
                // This export folder is not created here.
                model.Data.Settings.NamingSettings.ExportDirectory = Path.Combine(folder, "out");
                model.SaveLastUsedSettings();
                // The last used settings are kept apart from the user's presets.
                Assert.Empty(model.GetSettingsFiles());

                // A new model on the same folder stands for the next batch.
                var next = new SettingsModel(Data(), folder);
                Assert.True(next.IsLastUsedAvaliable);
                // Quality 70 is the mail value, so the next model started from what was saved.
                Assert.Equal(70, next.Data.Settings.ExportSettings.Quality);
                // Its export folder, gone meanwhile, is made again.
                Assert.True(Directory.Exists(Path.Combine(folder, "out")));
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task A_file_that_is_no_image_is_left_out_of_the_batch()
        {
            string folder = NewFolder();
            Directory.CreateDirectory(folder);
            try
            {
                // All three files hold the same text, so only the name sets notes.txt apart from
                // the two .jpg files.
                var files = new[] { "a.jpg", "b.jpg", "notes.txt" }.Select(f => Path.Combine(folder, f)).ToList();
                files.ForEach(f => File.WriteAllText(f, "x"));
                var load = new LoadImagesModel(new PreviewLoader(new MiplPreviewReader(null), null), new ExifLoader(new MiplExifReader()), Data(), 200);
                var images = (await load.CheckPaths(files, Array.Empty<string>())).ToList();
                // The kept paths come back in their given order.
                Assert.Equal(files.Take(2), images);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void A_missing_or_broken_preset_is_refused_and_leaves_the_settings_and_the_current_HDR_choice_alone()
        {
            string folder = NewFolder();
            try
            {
                // This model's own batch is bracketed.
                var model = new SettingsModel(Data(bracketed: true), folder);
                model.SetWebSettings();
                var current = model.Data.Settings;
                // A preset name with no file behind it is refused.
                Assert.False(model.ReadSettings("nothing"));

                Assert.True(model.SaveSettings("broken"));
                // The saved preset is overwritten with cut-off XML; this shows that presets live
                // under Data/Batch Processing in the settings folder.
                File.WriteAllText(Path.Combine(folder, "Data", "Batch Processing", "broken.xml"), "<BatchSettings");
                Assert.False(model.ReadSettings("broken"));
                // The failed read left the very same settings object in place, not a partly filled
                // one.
                Assert.Same(current, model.Data.Settings);

                // A preset saved from a single image batch opens bracketed in a bracketed one.
                var single = new SettingsModel(Data(bracketed: false), folder);
                // A model on an unbracketed batch starts with bracketing off.
                Assert.False(single.Data.Settings.HDRSettings.IsBracketed);
                Assert.True(single.SaveSettings("single"));
                Assert.True(model.ReadSettings("single"));
                Assert.True(model.Data.Settings.HDRSettings.IsBracketed);
                // Once read into the bracketed model, the preset follows that batch: it is
                // bracketed and marked as HDR from a single image.
                Assert.True(model.Data.Settings.HDRSettings.SingleImageHDR);
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
