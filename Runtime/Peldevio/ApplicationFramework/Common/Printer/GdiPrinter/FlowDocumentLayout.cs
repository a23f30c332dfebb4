/*
 * Splits a flow document into pages. The printable rectangle is the device page minus the margins
 * converted to pixels. The document is wrapped in one BlockCollectionLayout, then measured and
 * arranged against that rectangle. Each arranged layout becomes a page, and the remainder returned
 * by Arrange becomes the root for the next page, until nothing is left.
 */
using System.Collections.Generic;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public class FlowDocumentLayout
    {
        private readonly IGdiWrapper m_Gdi;
        private readonly FlowDocument m_Document;

        public FlowDocumentLayout(IGdiWrapper gdiWrapper, FlowDocument document)
        {
            m_Gdi = gdiWrapper;
            m_Document = document;
        }

        public IEnumerable<ILayoutElement> GetAllPages()
        {
            Rectangle pageDimensions = m_Gdi.GetPageDimensions();
            DeviceDependentThickness pageMargins = GdiHelper.ToDeviceDependentThickness(m_Gdi, m_Document.PageMargins);

            Rectangle inner = new Rectangle(pageDimensions.X + pageMargins.Left, pageDimensions.Y + pageMargins.Top,
                pageDimensions.Width - pageMargins.Left - pageMargins.Right,
                pageDimensions.Height - pageMargins.Top - pageMargins.Bottom);

            ILayoutElement blockLayoutRoot = new BlockCollectionLayout(m_Gdi, m_Document);
            var pages = new List<ILayoutElement>();

            while (blockLayoutRoot != null)
            {
                var size = blockLayoutRoot.Measure(new Size(inner.Width, inner.Height));

                // A zero measured height ends pagination, so an empty document gives no pages and
                // an empty remainder adds no blank page.
                if (size.Height == 0)
                {
                    break;
                }
                var remainingBlock = blockLayoutRoot.Arrange(inner);
                pages.Add(blockLayoutRoot);
                blockLayoutRoot = remainingBlock;
            }

            // Every page is laid out before the list is returned, and nothing has been drawn at
            // this point.
            return pages;
        }
    }
}
