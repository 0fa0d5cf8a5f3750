/*
 * Checks the sizes that the export resize computes for each resize kind, and how
 * ExportPathValidator resolves a target path under each for-all overwrite answer. The validator
 * test swaps in a null-returning settings proxy only when no settings are set, and restores the
 * old value afterwards. Each test creates its own temporary folder and deletes it when it ends.
 */
using Common.Core.Containers;
using Common.ExportDialog.Helpers;
using System.Drawing;
using System.Reflection;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Enums.Dialogs;

namespace Sydalin4.Tests.Tools
{
    public class ExportTests
    {
        [Fact]
        public void The_export_size_keeps_the_image_ratio_for_each_resize_kind()
        {
            var landscape = new Size(4000, 3000);
            var portrait = new Size(3000, 4000);

            // The long edge 4000 goes to 2000, a scale of 0.5, so 3000 becomes 1500.
            Assert.Equal(new Size(2000, 1500), ImageResizer.Resize(ResizeTypes.LongEdge, landscape, 2000));
            Assert.Equal(new Size(1500, 2000), ImageResizer.Resize(ResizeTypes.LongEdge, portrait, 2000));
            // The short edge 3000 goes to 2000, a scale of 2/3, so 4000 becomes 2666.67 and is
            // truncated to 2666.
            Assert.Equal(new Size(2666, 2000), ImageResizer.Resize(ResizeTypes.ShortEdge, landscape, 2000));
            Assert.Equal(new Size(2000, 2666), ImageResizer.Resize(ResizeTypes.ShortEdge, portrait, 2000));
            // The asked box is turned to the image's orientation before the image is fitted in it.
            Assert.Equal(new Size(1333, 1000), ImageResizer.Resize(ResizeTypes.ExplicitDimensions, landscape, 1000, 2000));
            // The 2000x1000 box is turned to portrait as 1000x2000; fitting 3000x4000 into it is
            // limited by the width, 1000/3000, so the height becomes 1333.
            Assert.Equal(new Size(1000, 1333), ImageResizer.Resize(ResizeTypes.ExplicitDimensions, portrait, 2000, 1000));
            // ActualSize returns the image size and ignores the limit of 0.
            Assert.Equal(landscape, ImageResizer.Resize(ResizeTypes.ActualSize, landscape, 0));
        }

        [Fact]
        public void An_overwrite_answer_for_all_applies_to_every_file_of_a_series()
        {
            var settings = AppStorages.AppSettings;
            // ??= installs the proxy only when no settings are set; the value saved above is put
            // back in finally.
            AppStorages.AppSettings ??= DispatchProxy.Create<IAppSettings, NoSettings>();
            // A GUID-named folder keeps test runs apart.
            string folder = Path.Combine(Path.GetTempPath(), "td-export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string[] series = { Path.Combine(folder, "a.jpg"), Path.Combine(folder, "b.jpg") };
                foreach (var file in series)
                {
                    File.WriteAllText(file, "x");
                }

                // Each for-all answer is applied to the existing files without asking.
                var overwrite = new ExportPathValidator(FileOverwriteEnum.OverwriteForAll);
                var keepBoth = new ExportPathValidator(FileOverwriteEnum.KeepBothForAll);
                var skip = new ExportPathValidator(FileOverwriteEnum.SkipForAll);
                foreach (var file in series)
                {
                    Assert.True(overwrite.ValidateExportPath(file, out var same));
                    Assert.Equal(file, same);

                    Assert.True(keepBoth.ValidateExportPath(file, out var next));
                    // Keep-both adds " (1)" before the extension; "a (1).jpg" does not exist yet,
                    // so 1 is the number taken.
                    Assert.Equal(Path.Combine(folder, Path.GetFileNameWithoutExtension(file) + " (1).jpg"), next);

                    // Skip returns false and hands back a null path.
                    Assert.False(skip.ValidateExportPath(file, out var none));
                    Assert.Null(none);
                }

                // A missing folder is made and the path taken without asking.
                string fresh = Path.Combine(folder, "new", "c.jpg");
                // With no answer, a path whose folder is missing is accepted and the folder is
                // created.
                Assert.True(new ExportPathValidator(FileOverwriteEnum.None).ValidateExportPath(fresh, out var made));
                Assert.Equal(fresh, made);
                Assert.True(Directory.Exists(Path.GetDirectoryName(fresh)));

                // A bare file name has no folder to make; the path is taken as it is.
                Assert.True(new ExportPathValidator(FileOverwriteEnum.None).ValidateExportPath("c.jpg", out var bare));
                // A path with no folder part is returned unchanged.
                Assert.Equal("c.jpg", bare);
            }
            finally
            {
                AppStorages.AppSettings = settings;
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The settings the program sets at start-up; the validator reads only the (absent) icon.
        /// </summary>
        public class NoSettings : DispatchProxy
        {
            /// <summary>
            /// Each member call on the proxy returns null, so the validator finds no icon.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) => null;
        }
    }
}
