using System;
using System.Collections.Generic;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Common.Printer.GdiPrinter;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Printer;
using Xunit;

namespace Tests.Common
{
    public class GdiPrinterTests
    {
        /// <summary>
        /// A printer page 100 x 45 pixels at 72 dpi (a point is a pixel) whose font draws every character 10 wide and 20 high.
        /// </summary>
        private sealed class PrinterPage : IGdiWrapper
        {
            public readonly List<string> Printed = new List<string>();
            private int page;

            public void StartPage() { page++; }
            public bool ExtTextOut(int x, int y, int options, IntPtr rect, string str, int len, IntPtr spacings)
            {
                Printed.Add(string.Format("page {0} at {1},{2}: {3}", page, x, y, str));
                return true;
            }
            public bool GetTextExtentExPoint(string text, int textLength, int maxExtent, out int charFitCount, int[] alpDx, out Size extentSize)
            {
                charFitCount = Math.Min(textLength, maxExtent / 10);
                extentSize = new Size(textLength * 10, 20);
                return true;
            }
            public Rectangle GetPageDimensions() { return new Rectangle(0, 0, 100, 45); }
            public int GetDeviceCaps(int index) { return 72; }
            public IntPtr CreateFontIndirect(LogFontWrapper fontWrapper) { return new IntPtr(1); }
            public IntPtr CreateCompatibleDeviceContext(IntPtr hdc) { return IntPtr.Zero; }
            public bool DeleteDeviceContext(IntPtr hdc) { return true; }
            public bool DeleteObject(IntPtr handleObject) { return true; }
            public void StartDocument(IPrinterDevice printerDevice, OrientationType overridePageOrientation) { }
            public void EndDocument() { }
            public void EndPage() { }
            public bool Rectangle(int leftRect, int topRect, int rightRect, int bottomRect) { return true; }
            public IntPtr SelectObject(IntPtr handleDc, IntPtr handleGdiObj) { return IntPtr.Zero; }
            public IntPtr SelectObject(IntPtr objectHandle) { return IntPtr.Zero; }
            public bool StretchBlt(int leftDestination, int topDestination, int width, int height, IntPtr hdcSrc, int leftSource, int topSource, int widthSrc, int heightSrc) { return true; }
            public void SetTextColor(int bgr) { }
        }

        [Fact]
        public void AParagraphWrapsAtSpacesAndGoesOnOnTheNextPage()
        {
            var page = new PrinterPage();
            var document = new FlowDocument { PageMargins = new Thickness(0) };
            document.Blocks.Add(new Paragraph("print the alarm list now") { TextWrapping = TextWrapping.Wrap });

            ((IPrinterCF)new GdiPrinterCF(page)).PrintAllPages(document);

            Assert.Equal(new[]
            {
                "page 1 at 0,0: print the ",
                "page 1 at 0,20: alarm ",
                "page 2 at 0,0: list now",
            }, page.Printed);
        }

        [Fact]
        public void AParagraphGoesOnOverSeveralPagesInItsOwnOrder()
        {
            var page = new PrinterPage();
            var document = new FlowDocument { PageMargins = new Thickness(0) };
            document.Blocks.Add(new Paragraph("one two three four five six seven") { TextWrapping = TextWrapping.Wrap });

            ((IPrinterCF)new GdiPrinterCF(page)).PrintAllPages(document);

            Assert.Equal(new[]
            {
                "page 1 at 0,0: one two ",
                "page 1 at 0,20: three ",
                "page 2 at 0,0: four five ",
                "page 2 at 0,20: six seven",
            }, page.Printed);
        }

        [Fact]
        public void ABlockAfterATableBelowTheTopOfThePageGoesBelowTheTable()
        {
            var page = new PrinterPage();
            var document = new FlowDocument { PageMargins = new Thickness(0) };
            var table = new Table();
            table.Columns.Add(new TableColumn());
            var row = new TableRow();
            row.Cells.Add(new TableCell(new Paragraph("list")));
            table.TableRowGroup.Add(row);
            document.Blocks.Add(new Paragraph("alarm"));
            document.Blocks.Add(table);
            document.Blocks.Add(new Paragraph("now"));

            ((IPrinterCF)new GdiPrinterCF(page)).PrintAllPages(document);

            Assert.Equal(new[]
            {
                "page 1 at 0,0: alarm",
                "page 1 at 0,20: list",
                "page 2 at 0,0: now",
            }, page.Printed);
        }
    }
}
