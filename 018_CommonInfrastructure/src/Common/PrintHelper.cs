/*
 * Prints a sequence of already initialized images, one image per page, after the user confirms a
 * print dialog. Print wraps a single image in a sequence and turns a missing margin into a zero
 * Thickness. PrintDocument reads the imageable area for the chosen queue and ticket and collects
 * pages in a FixedDocument. GeneratePageContent centers each image in a grid sized to that area.
 * Nothing is printed when the dialog is cancelled, when no imageable area is reported, or when no
 * page is produced. The job name is the main window's title.
 */
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Common.Infrastructure.Common
{
    public class PrintHelper
    {
        public static void Print(ImageSource initializedImageSource, Thickness? margin = default)
        {
            Print(new [] { initializedImageSource }, margin);
        }

        public static void Print(IEnumerable<ImageSource> initializedImageSources, Thickness? margin = default)
        {
            var printDialog = new PrintDialog();
            var showDialog = printDialog.ShowDialog();

            // ShowDialog returns a nullable bool, and null or false means the dialog was closed
            // without confirming.
            if (!showDialog.HasValue || !showDialog.Value)
            {
                return;
            }

            PrintDocument(printDialog, initializedImageSources, margin ?? new Thickness());
        }

        private static void PrintDocument(PrintDialog printDialog, IEnumerable<ImageSource> initializedImageSources, Thickness margin)
        {
            // Borderless output is switched off on the ticket before the capabilities are queried
            // with that same ticket.
            printDialog.PrintTicket.PageBorderless = PageBorderless.None;
            var imageableArea = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket).PageImageableArea;
            if (imageableArea == null)
            {
                return;
            }

            var pageSize = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
            var document = new FixedDocument();
            document.DocumentPaginator.PageSize = pageSize;
                
            foreach (var initializedImageSource in initializedImageSources)
            {
                var pageContent = GeneratePageContent(initializedImageSource, imageableArea, pageSize, margin);
                if (pageContent is null)
                {
                    continue;
                }

                document.Pages.Add(pageContent);
            }

            if (document.Pages.Any())
            {
                printDialog.PrintDocument(document.DocumentPaginator, Application.Current.MainWindow.Title);
            }
        }

        private static PageContent GeneratePageContent(ImageSource initializedImageSource, PageImageableArea pageImageableArea, Size pageSize, Thickness margin)
        {
            if (pageImageableArea == null)
            {
                return null;
            }

            var imageableSize = new Size(pageImageableArea.ExtentWidth, pageImageableArea.ExtentHeight);
            // The image shrinks uniformly only when it is larger than the area left after the
            // margins. Example: an area 700 wide with 20 on each side leaves 660, so an 800-wide
            // image gets Uniform, while a 500×400 image keeps its natural size.
            var imageStretch = initializedImageSource.Width > imageableSize.Width - margin.Left - margin.Right ||
                               initializedImageSource.Height > imageableSize.Height - margin.Top - margin.Bottom
                ? Stretch.Uniform
                : Stretch.None;

            var image = new Image {Source = initializedImageSource, Margin = margin, Stretch = imageStretch, VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center};
            var grid = new Grid { Width = imageableSize.Width, Height = imageableSize.Height };
            grid.Children.Add(image);

            var fixedPage = new FixedPage {Width = pageSize.Width, Height = pageSize.Height};
            fixedPage.Children.Add(grid);

            var pageContent = new PageContent();
            ((System.Windows.Markup.IAddChild)pageContent).AddChild(fixedPage);
            // The page is never shown on screen, so measure, arrange and layout are run here
            // before it is handed to the printer.
            pageContent.Measure(imageableSize);
            pageContent.Arrange(new Rect(new Point(), imageableSize));
            pageContent.UpdateLayout();

            return pageContent;
        }
    }
}
