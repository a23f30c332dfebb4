/*
 * Stacks child block layouts vertically and splits them across pages. Measure adds up the
 * children's heights and keeps the widest width. Arrange places blocks from the top of the
 * allocated rectangle in document order. It stops at a requested page break or at a block that
 * does not fit. It then moves the unplaced blocks, and any overflow piece, out of this layout into
 * a new BlockCollectionLayout, which it returns for the next page. Draw then draws only what
 * stayed on this page.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public class BlockCollectionLayout : LayoutElementBase
    {
        private readonly IList<ILayoutElement> m_BlockLayouts;
        public BlockCollectionLayout(IGdiWrapper gdiWrapper, BlockCollection blockCollection)
            : base(gdiWrapper)
        {
            // Each block is mapped by its runtime type, so an unsupported block type throws
            // PrintException here.
            m_BlockLayouts = blockCollection.Blocks.Select(block => BlockLayoutFactory.Create(gdiWrapper, block)).ToList();
        }

        /// <summary>
        /// Used only for the remainder of a page: the given layouts are taken over as they are,
        /// without going back through the factory.
        /// </summary>
        private BlockCollectionLayout(IGdiWrapper gdiWrapper, IEnumerable<ILayoutElement> blockLayouts)
            : base(gdiWrapper)
        {
            m_BlockLayouts = blockLayouts.ToList();
        }

        protected override Size Measure(Size available)
        {
            var result = new Size(0, 0);
            foreach (var elementLayout in m_BlockLayouts)
            {
                var size = elementLayout.Measure(available);
                result.Height += size.Height;
                result.Width = System.Math.Max(size.Width, result.Width);
            }
            DesiredSize = result;
            return result;
        }

        protected override ILayoutElement Arrange(Rectangle allocatedRect)
        {
            Rectangle spaceLeft = allocatedRect;
            // The list is reversed into the stack so Pop yields the first block first, and a
            // pushed-back overflow piece is the next to be placed.
            var remainingBlocks = new Stack<ILayoutElement>(m_BlockLayouts.Reverse());
            while (remainingBlocks.Count > 0)
            {
                var block = remainingBlocks.Pop();
                if (block.BreakPageBefore)
                {
                    return HandleBreakPageBefore(remainingBlocks, block);
                }

                // The height is unbounded so the block reports its full natural height at this
                // page's width.
                var availableSpace = new Size(spaceLeft.Right - spaceLeft.Left, int.MaxValue);
                var desiredSize = block.Measure(availableSpace);
                // A block that is too tall is still arranged in what space is left, so it can
                // place part of itself and hand back the rest.
                if (IsEnoughSpaceLeft(spaceLeft, desiredSize) == false)
                {
                    return ArrangeWhenNotEnoughSpace(remainingBlocks, spaceLeft, block);
                }

                var remainingBlock = block.Arrange(spaceLeft);
                if (remainingBlock != null)
                {
                    remainingBlocks.Push(remainingBlock);
                }

                // The space is advanced by the block's ActualSize after Arrange, not by its
                // measured height, so a split block only uses up the part it placed.
                spaceLeft.Height = spaceLeft.Height - block.ActualSize.Height;
                spaceLeft.Y = spaceLeft.Y + block.ActualSize.Height;
            }
            // Null tells the caller that every block fitted.
            return null;
        }

        /// <summary>
        /// The flag is taken off the block and put on the returned remainder, so the next page does
        /// not break again before the same block.
        /// </summary>
        private ILayoutElement HandleBreakPageBefore(Stack<ILayoutElement> remainingBlocks, ILayoutElement block)
        {
            block.BreakPageBefore = false;
            remainingBlocks.Push(block);
            var brokenBlock = MakeLayoutForRemainingBlocks(remainingBlocks);
            brokenBlock.BreakPageBefore = true;
            return brokenBlock;
        }

        protected override void Draw()
        {
            foreach (var blockLayout in m_BlockLayouts)
            {
                blockLayout.Draw();
            }
        }

        /// <summary>
        /// For example, 100 pixels left against a desired height of 120 gives false.
        /// </summary>
        private static bool IsEnoughSpaceLeft(Rectangle allocatedRect, Size desiredSize)
        {
            return (allocatedRect.Bottom - allocatedRect.Top) >= desiredSize.Height;
        }

        /// <summary>
        /// The overflow piece is pushed on top so it leads the next page; if nothing at all is left
        /// over, the result is null.
        /// </summary>
        private ILayoutElement ArrangeWhenNotEnoughSpace(Stack<ILayoutElement> remainingBlocks, Rectangle spaceLeft, ILayoutElement block)
        {
            ILayoutElement awkwardBit = block.Arrange(spaceLeft);
            if (awkwardBit != null)
            {
                remainingBlocks.Push(awkwardBit);
            }
            if (remainingBlocks.Count > 0)
            {
                return MakeLayoutForRemainingBlocks(remainingBlocks);
            }
            return null;
        }

        /// <summary>
        /// The remaining blocks are removed from this layout's list so that this page's Draw skips
        /// them. The stack enumerates in pop order, so the new collection keeps document order.
        /// </summary>
        private ILayoutElement MakeLayoutForRemainingBlocks(Stack<ILayoutElement> remainingBlocks)
        {
            foreach (var remainingBlock in remainingBlocks)
            {
                m_BlockLayouts.Remove(remainingBlock);
            }

            var blockCollectionLayout = new BlockCollectionLayout(m_Gdi, remainingBlocks);
            // The first remaining block's page-break flag is moved up to the new collection so the
            // break is handled once, at the collection level.
            blockCollectionLayout.BreakPageBefore = remainingBlocks.Peek().BreakPageBefore;
            remainingBlocks.Peek().BreakPageBefore = false;
            return blockCollectionLayout;
        }
    }
}
