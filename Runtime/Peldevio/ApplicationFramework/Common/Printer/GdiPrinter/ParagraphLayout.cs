/*
 * Lays out a paragraph by wrapping one InlineCollectionLayout built from the paragraph's inlines,
 * alignment and wrapping mode. Measure and Arrange pass values between that child and
 * ApplyPadding, and Draw only forwards to the child.
 */
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces.Printer;
using Paragraph = Peldevio.ApplicationFramework.Common.Printer.Document.Paragraph;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public class ParagraphLayout : BlockLayoutElement
    {
        private readonly ILayoutElement layoutElement;
        public ParagraphLayout(IGdiWrapper gdiWrapper, Paragraph paragraph) 
            : base(gdiWrapper, paragraph)
        {
            layoutElement = new InlineCollectionLayout(gdiWrapper, paragraph.Inline, paragraph.HorizontalAlignment, paragraph.TextWrapping);
        }

        protected override Size Measure(Size availableSize)
        {
            // The child is measured against the full available size, and its result, after
            // ApplyPadding, becomes both the desired and the actual size.
            DesiredSize = ApplyPadding(layoutElement.Measure(availableSize));
            ActualSize = DesiredSize;
            return DesiredSize;
        }

        protected override ILayoutElement Arrange(Rectangle allocatedRect)
        {
            Rectangle rectangle = ApplyPadding(allocatedRect);
            // Whatever element the inline collection returns from Arrange is passed straight back
            // to the caller.
            return layoutElement.Arrange(rectangle);
        }

        protected override void Draw()
        {
            layoutElement.Draw();
        }
    }
}
