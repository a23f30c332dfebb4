/*
 * Base for layout elements. It holds the GDI wrapper and an optional Inline, plus the desired
 * size, actual size and page-break flag. The ILayoutElement members are explicit and only forward
 * to protected virtual members, so subclasses change behaviour by overriding those.
 */
using System;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public abstract class LayoutElementBase : ILayoutElement
    {
        protected readonly IGdiWrapper m_Gdi;
        /// <summary>
        /// Stays null when the constructor that takes only the wrapper is used.
        /// </summary>
        protected readonly Inline m_Inline;
        private Size desiredSize;
        private Size actualSize;
        private bool breakPageBefore;

        protected abstract Size Measure(Size availableSize);

        public LayoutElementBase(IGdiWrapper gdi)
        {
            m_Gdi = gdi;
        }

        public LayoutElementBase(IGdiWrapper gdi, Inline inline) : this(gdi)
        {
            m_Inline = inline;
        }

        protected virtual Size DesiredSize
        {
            get { return desiredSize; }
            set { desiredSize = value; }
        }

        protected virtual Size ActualSize
        {
            get { return actualSize; }
            set { actualSize = value; }
        }

        protected virtual bool BreakPageBefore
        {
            get { return breakPageBefore; }
            set { breakPageBefore = value; }
        }

        /// <summary>
        /// The default does nothing and returns no element.
        /// </summary>
        protected virtual ILayoutElement Arrange(Rectangle allocatedRect)
        {
            return null;
        }

        protected virtual void Draw()
        {}

        /// <summary>
        /// Types that don't override this throw when cloned, so callers may only clone subclasses
        /// that provide their own copy.
        /// </summary>
        protected virtual ILayoutElement Clone()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Read-only through the interface; only subclasses can set these sizes.
        /// </summary>
        Size ILayoutElement.DesiredSize { get { return DesiredSize; } }
        Size ILayoutElement.ActualSize { get { return ActualSize; } }

        bool ILayoutElement.BreakPageBefore { get { return BreakPageBefore; } set { BreakPageBefore = value; } }

        Size ILayoutElement.Measure(Size availableSize)
        {
            return Measure(availableSize);
        }

        ILayoutElement ILayoutElement.Arrange(Rectangle allocatedRect)
        {
            return Arrange(allocatedRect);
        }

        void ILayoutElement.Draw()
        {
            Draw();
        }

        ILayoutElement ILayoutElement.Clone()
        {
            return Clone();
        }
    }

}
