using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    /// <summary>
    /// A layout element of text that can be split to wrap at a width.
    /// </summary>
    public interface ITextLayoutElement : ILayoutElement
    {
        /// <summary>
        /// Keeps the part of the text that fits in the width and returns the rest as a new element; null when no
        /// part fits.
        /// </summary>
        ITextLayoutElement ApplyWrapStrategy(int width);
    }
}
