/*
 * Serves as the base for layouts of a single document block. It copies the block's page-break
 * request into BreakPageBefore, and its ApplyPadding helpers convert the block's padding from
 * points to device pixels, growing a measured size or shrinking an allocated rectangle.
 */
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public abstract class BlockLayoutElement : LayoutElementBase
    {
        private readonly Block m_Block;

        protected BlockLayoutElement(IGdiWrapper gdi, Block block)
            : base(gdi)
        {
            m_Block = block;
            BreakPageBefore = block.PageBreakBefore;
        }

        protected Size ApplyPadding(Size size)
        {
            var devicePadding = GdiHelper.ToDeviceDependentThickness(m_Gdi, m_Block.Padding);
            return new Size(size.Width + devicePadding.Left + devicePadding.Right, size.Height + devicePadding.Top + devicePadding.Bottom);
        }

        /// <summary>
        /// For example, X=10, Width=100 and 5 pixels of padding on each side give left 15 and width
        /// 90. Left and top never pass the far edge, width and height never go below zero, and an
        /// int.MaxValue height is treated as an unbounded bottom instead of being added to Y.
        /// </summary>
        protected Rectangle ApplyPadding(Rectangle allocatedRect)
        {
            var padding = GdiHelper.ToDeviceDependentThickness(m_Gdi, m_Block.Padding);
            var left = System.Math.Min(allocatedRect.X + padding.Left, allocatedRect.X + allocatedRect.Width);
            var bottom = allocatedRect.Height == int.MaxValue ? int.MaxValue : allocatedRect.Y + allocatedRect.Height;
            var top = System.Math.Min(allocatedRect.Y + padding.Top, bottom);
            var width = System.Math.Max(allocatedRect.Width - padding.Left - padding.Right, 0);
            var height = System.Math.Max(allocatedRect.Height - padding.Bottom - padding.Top, 0);
            return new Rectangle(left, top, width, height);
        }
    }
}
