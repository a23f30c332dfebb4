/*
 * Lays out a sequence of inline text elements as rows within a given width for GDI printing,
 * aligning each row either to the near edge or to the centre. Measure and Arrange both split fresh
 * clones of the inlines into rows, so repeated passes do not consume the stored inlines. Arrange
 * places rows top to bottom until one no longer fits. It then returns a new layout holding clones
 * of the unplaced inlines, or null once every row is placed. Draw renders only the inlines that
 * Arrange placed, in the order they were placed.
 */
namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    using Peldevio.ApplicationFramework.Common.Printer.Document;
    using Peldevio.ApplicationFramework.Interfaces.Printer;

    using Alignment = Document.Alignment;
    using TextWrapping = Document.TextWrapping;

    internal class InlineCollectionLayout : LayoutElementBase
    {
        private readonly IGdiWrapper wrapper;
        private readonly Alignment horizontalAlignment;
        private readonly TextWrapping wrapping;
        /// <summary>
        /// Materialised once by the public constructor, so every later clone pass enumerates the
        /// same layout elements.
        /// </summary>
        private readonly IEnumerable<ITextLayoutElement> inlines;
        /// <summary>
        /// Filled by ArrangeRowLeftToRight in placement order, which Draw follows; it stays empty
        /// until Arrange runs.
        /// </summary>
        private readonly IList<ITextLayoutElement> arrangedInlines = new List<ITextLayoutElement>();

        public InlineCollectionLayout(IGdiWrapper wrapper, IEnumerable<Inline> inlines, Alignment horizontalAlignment, TextWrapping wrapping)
            : base(wrapper)
        {
            this.wrapper = wrapper;
            this.inlines = inlines.Select(i => InlineLayoutFactory.Create(wrapper, i)).ToList();
            this.horizontalAlignment = horizontalAlignment;
            this.wrapping = wrapping;
        }

        /// <summary>
        /// Used for continuation layouts: the elements are already layout objects, so they bypass
        /// InlineLayoutFactory.
        /// </summary>
        private InlineCollectionLayout(IGdiWrapper wrapper, IEnumerable<ITextLayoutElement> inlines, Alignment horizontalAlignment, TextWrapping wrapping)
            : base(wrapper)
        {
            this.wrapper = wrapper;
            this.inlines = inlines;
            this.horizontalAlignment = horizontalAlignment;
            this.wrapping = wrapping;
        }

        protected override Size Measure(Size availableSize)
        {
            // The reported width is always the full available width; only the height depends on
            // content, as the sum of each row's tallest inline.
            var totalHeight = this.SplitAvailableInlinesIntoRows(availableSize.Width).Sum(row => this.GetRowHeight(row));

            return new Size(availableSize.Width, totalHeight);
        }

        protected override ILayoutElement Arrange(Rectangle boundingRect)
        {
            // Rows are pushed in reverse so the first row is popped first; after a failed fit,
            // enumerating the stack yields the unplaced rows in their original order.
            var availableInlines = new Stack<IEnumerable<ITextLayoutElement>>(this.SplitAvailableInlinesIntoRows(boundingRect.Right - boundingRect.Left).Reverse());
            var remainingRect = boundingRect;

            while (availableInlines.Count > 0)
            {
                var inlineRow = availableInlines.Pop();
                var rowHeight = this.GetRowHeight(inlineRow);

                // Rows are tested whole, so a row is never split vertically; a row of height zero
                // always fits.
                if (this.IsRectangleTooSmallForRow(remainingRect, rowHeight))
                {
                    availableInlines.Push(inlineRow);

                    return new InlineCollectionLayout(this.wrapper, availableInlines.SelectMany(r => r.Select(i => (ITextLayoutElement)i.Clone())), this.horizontalAlignment, this.wrapping);
                }

                this.ArrangeRow(inlineRow, remainingRect);

                remainingRect.Y += rowHeight;
                remainingRect.Height -= rowHeight;
            }

            // Null signals that every row was placed and nothing carries over.
            return null;
        }

        protected override void Draw()
        {
            foreach (var inline in this.arrangedInlines)
            {
                inline.Draw();
            }
        }

        private bool IsRectangleTooSmallForRow(Rectangle remainingRect, int rowHeight)
        {
            return (remainingRect.Bottom - remainingRect.Top) < rowHeight;
        }

        private void ArrangeRow(IEnumerable<ITextLayoutElement> row, Rectangle rect)
        {
            if (this.horizontalAlignment == Alignment.Near)
            {
                this.ArrangeRowLeftToRight(row, rect);
            }
            else
            {
                this.ArrangeRowCentered(row, rect);
            }
        }

        private void ArrangeRowCentered(IEnumerable<ITextLayoutElement> row, Rectangle rect)
        {
            // Width is the sum of the inlines' DesiredSize widths.
            var rowWidth = row.Sum(r => r.DesiredSize.Width);

            // Integer halving, for example a 100 wide rect and a 37 wide row give an offset of 31;
            // a row wider than the rect gives a negative offset.
            var horizontalOffset = (rect.Width - rowWidth) / 2;
            var centeredRect = rect;
            centeredRect.Offset(horizontalOffset, 0);
            this.ArrangeRowLeftToRight(row, centeredRect);
        }

        private void ArrangeRowLeftToRight(IEnumerable<ITextLayoutElement> row, Rectangle rect)
        {
            foreach (var inlineElement in row)
            {
                // Each inline gets the rect starting at the running X with the row's full width;
                // only X advances, by the inline's desired width.
                inlineElement.Arrange(rect);
                this.arrangedInlines.Add(inlineElement);

                var x = rect.X;
                rect.X = x + inlineElement.DesiredSize.Width;
            }
        }

        private IEnumerable<IEnumerable<ITextLayoutElement>> SplitAvailableInlinesIntoRows(int availableWidth)
        {
            var result = new List<IEnumerable<ITextLayoutElement>>();

            var availableInlines = new Stack<ITextLayoutElement>(this.inlines.Select(i => (ITextLayoutElement)i.Clone()).Reverse());

            while (availableInlines.Count > 0)
            {
                var rowOfInlines = this.SplitAvailableInlinesIntoSingleRow(availableInlines, availableWidth);

                result.Add(rowOfInlines);

                // NoWrap keeps just the first row, so inlines beyond the wrap point are left out.
                // An empty row means the next inline could not be placed even at the start of a
                // row, so the loop ends rather than retrying it.
                if (this.wrapping == TextWrapping.NoWrap || rowOfInlines.Count() == 0)
                {
                    break;
                }
            }

            return result;
        }

        private int GetRowHeight(IEnumerable<ITextLayoutElement> row)
        {
            // Returns 0 for an empty row.
            return row.Aggregate(0, (current, inline) => Math.Max(current, inline.DesiredSize.Height));
        }

        private IEnumerable<ITextLayoutElement> SplitAvailableInlinesIntoSingleRow(Stack<ITextLayoutElement> availableInlines, int maxWidth)
        {
            var row = new List<ITextLayoutElement>();

            var remainingWidth = maxWidth;
            while (availableInlines.Count > 0)
            {
                var inlineText = availableInlines.Pop();
                var size = inlineText.Measure(new Size(remainingWidth, int.MaxValue));

                // If the inline overflows, the wrap strategy is asked to fit part of it. Null
                // keeps the whole inline for the next row. Otherwise the fitted part ends this row
                // and the remainder is pushed to start the next row.
                if (this.IsInlineTooWideForRow(size, remainingWidth))
                {
                    var remainingInline = inlineText.ApplyWrapStrategy(remainingWidth);
                    if (remainingInline == null)
                    {
                        availableInlines.Push(inlineText);
                    }
                    else
                    {
                        row.Add(inlineText);
                        availableInlines.Push(remainingInline);
                    }

                    return row;
                }

                row.Add(inlineText);

                // For example, with maxWidth 100 and inlines 40, 50 and 30 wide, the remaining
                // width goes from 60 to 10, and the 30 wide inline then overflows.
                remainingWidth = this.CalculateRemainingWidth(row, maxWidth);
            }

            return row;
        }

        private bool IsInlineTooWideForRow(Size desiredSize, int availableWidth)
        {
            // A remaining width of zero counts as too wide even for a zero-width inline, so a full
            // row always ends here.
            return availableWidth == 0 || availableWidth < desiredSize.Width;
        }

        private int CalculateRemainingWidth(IEnumerable<ITextLayoutElement> inlinesOnRow, int width)
        {
            return (width - inlinesOnRow.Sum(i => i.DesiredSize.Width));
        }
    }
}
