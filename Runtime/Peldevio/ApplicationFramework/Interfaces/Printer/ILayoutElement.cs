using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces.Printer
{
    /// <summary>
    /// A piece of a printed document that is measured, arranged on a page and drawn. Arrange
    /// returns what did not fit on the page, or null.
    /// </summary>
    public interface ILayoutElement
    {
        Size DesiredSize { get; }

        Size ActualSize { get; }

        bool BreakPageBefore { get; set; }

        Size Measure(Size availableSize);

        ILayoutElement Arrange(Rectangle allocatedRect);

        void Draw();

        ILayoutElement Clone();
    }
}
