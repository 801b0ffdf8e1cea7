/*
 * Prints images through the system print dialog, one fixed page per image. The public overloads
 * show the dialog and stop if it is not confirmed. PrintDocument reads the printer's imageable
 * area and builds a FixedDocument whose pages come from GeneratePageContent. That method centres
 * each image in a grid sized to the imageable area, and it scales an image down uniformly only
 * when the image does not fit inside the margins. Nothing is sent to the printer if the
 * capabilities lack an imageable area or if no page was built.
 */
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace FenteNo.DAM.Dialogs.Printing;

public static class PrintHelper
{
    public static void Print(ImageSource initializedImageSource, Thickness? margin = null)
    {
        Print(new[] { initializedImageSource }, margin);
    }

    public static void Print(IEnumerable<ImageSource> initializedImageSources, Thickness? margin = null)
    {
        var printDialog = new PrintDialog();

        // ShowDialog returns a nullable bool, so both null and false are treated as a cancel.
        if (!(printDialog.ShowDialog() ?? false))
        {
            return;
        }

        PrintDocument(printDialog, initializedImageSources, margin ?? new Thickness(0));
    }

    private static void PrintDocument(PrintDialog printDialog, IEnumerable<ImageSource> initializedImageSources,
        Thickness margin)
    {
        // The capabilities below are queried with this same ticket, so the imageable area they
        // return reflects the bordered setting.
        printDialog.PrintTicket.PageBorderless = PageBorderless.None;
        var pageImageableArea = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket).PageImageableArea;

        if (pageImageableArea == null)
        {
            return;
        }

        // The fixed page covers the whole printable area, while the grid that holds the image
        // covers only the imageable extent.
        var pageSize = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);

        var fixedDocument = new FixedDocument();
        fixedDocument.DocumentPaginator.PageSize = pageSize;

        foreach (var imageSource in initializedImageSources)
        {
            var pageContent = GeneratePageContent(imageSource, pageImageableArea, pageSize, margin);
            // A null image gives a null page, which is skipped instead of becoming a blank page.
            if (pageContent != null)
            {
                fixedDocument.Pages.Add(pageContent);
            }
        }

        if (fixedDocument.Pages.Any())
        {
            // The main window's title is passed as the print job's description.
            printDialog.PrintDocument(fixedDocument.DocumentPaginator, Application.Current.MainWindow.Title);
        }
    }

    private static PageContent GeneratePageContent(ImageSource initializedImageSource,
        PageImageableArea pageImageableArea, Size pageSize, Thickness margin)
    {
        if ((pageImageableArea == null) || (initializedImageSource == null))
            return null;

        var extentSize = new Size(pageImageableArea.ExtentWidth, pageImageableArea.ExtentHeight);
        // Example: with a 600x800 extent and a margin of 20 on each side, 560x760 is available. A
        // 700x500 image is too wide and gets Uniform, while a 400x300 image keeps Stretch.None and
        // prints at its own size.
        var stretch = initializedImageSource.Width > extentSize.Width - margin.Left - margin.Right ||
                      initializedImageSource.Height > extentSize.Height - margin.Top - margin.Bottom
            ? Stretch.Uniform
            : Stretch.None;

        var image = new Image
        {
            Source = initializedImageSource,
            Margin = margin,
            Stretch = stretch,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
        };

        var displayingGrid = new Grid
        {
            Width = extentSize.Width,
            Height = extentSize.Height,
        };

        displayingGrid.Children.Add(image);
        // This offsets the grid by the imageable origin, so the centred image lines up with the
        // area the printer can reach.
        FixedPage.SetLeft(displayingGrid, pageImageableArea.OriginWidth);
        FixedPage.SetTop(displayingGrid, pageImageableArea.OriginHeight);

        var fixedPage = new FixedPage
        {
            Width = pageSize.Width,
            Height = pageSize.Height,
        };

        fixedPage.Children.Add(displayingGrid);

        var pageContent = new PageContent();
        ((IAddChild)pageContent).AddChild(fixedPage);

        // Layout is forced here so the page is already measured and arranged before the paginator
        // renders it.
        pageContent.Measure(extentSize);
        pageContent.Arrange(new Rect(new Point(), extentSize));
        pageContent.UpdateLayout();

        return pageContent;
    }
}
