using System.Drawing;
using Common.BatchProcessing.ViewModels.Settings;
using Common.ExportDialog.ViewModels;
using Common.Files.Export;
using Common.Infrastructure.DataModels.Export.Models;

namespace Sydalin4.Tests.Tools
{
    public class ExportChoicesTests
    {
        [Fact]
        public void Each_format_is_offered_once_under_its_first_name_and_only_JPEG_and_TIFF_show_their_options()
        {
            // The batch's list, made as the export dialog's is.
            var formats = new ExportViewModel().Formats;
            Assert.Equal(new[] { "JPEG", "JPEG 2000", "PNG", "TIFF", "PSD", "PDF" }, formats.Select(f => f.Value));
            Assert.Equal(formats, DataModelsToObservables.GetFileFormats());

            // The export dialog's options for each: the quality for JPEG, the TIFF properties for TIFF.
            var options = new ParametersVisibilityViewModel();
            var shown = formats.Select(f =>
            {
                options.SetFormat(f.Key);
                return (options.IsQualityVisible, options.IsPropertiesForTiffFormatVisible);
            });
            Assert.Equal(new[] { (true, false), (false, false), (false, false), (false, true), (false, false), (false, false) }, shown);
        }

        [Fact]
        public void Each_resize_kind_the_batch_offers_sizes_an_image()
        {
            foreach (var kind in new ResizeViewModel().Resizes.Select(r => r.Key))
            {
                Assert.False(ImageResizer.Resize(kind, new Size(4000, 3000), 2000, 1000).IsEmpty);
            }
        }
    }
}
