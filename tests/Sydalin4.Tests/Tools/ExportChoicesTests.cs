/*
 * Checks the batch export choices against the export dialog's lists: which options each offered
 * format shows, and that each offered resize kind gives a non-empty size.
 */
using System.Drawing;
using Common.BatchProcessing.ViewModels.Settings;
using Common.ExportDialog.ViewModels;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;

namespace Sydalin4.Tests.Tools
{
    public class ExportChoicesTests
    {
        [Fact]
        public void Of_the_formats_offered_only_JPEG_shows_the_quality_and_only_TIFF_its_properties()
        {
            // The batch's list, made as the export dialog's is, and the dialog's options for each.
            var options = new ParametersVisibilityViewModel();
            // The format keys come from the export dialog's view model, so any format it adds is
            // checked here too.
            foreach (var format in new ExportViewModel().Formats.Select(f => f.Key))
            {
                options.SetFormat(format);
                // Both flags are compared as one tuple; for example, TIFF must give (false, true).
                Assert.Equal((format == FileFormats.JPEG, format == FileFormats.TIFF), (options.IsQualityVisible, options.IsPropertiesForTiffFormatVisible));
            }
        }

        [Fact]
        public void Each_resize_kind_the_batch_offers_sizes_an_image()
        {
            foreach (var kind in new ResizeViewModel().Resizes.Select(r => r.Key))
            {
                // A 4000x3000 image with limits of 2000 and 1000 must give a non-empty size under
                // each kind the batch offers.
                Assert.False(ImageResizer.Resize(kind, new Size(4000, 3000), 2000, 1000).IsEmpty);
            }
        }
    }
}
