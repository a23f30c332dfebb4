/*
 * Chooses the layout class for a document block by testing its runtime type against Paragraph,
 * Table and PrintImage in turn, and throws PrintException for any other type.
 */
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    using Document = Peldevio.ApplicationFramework.Common.Printer.Document;

    public static class BlockLayoutFactory
    {
        public static ILayoutElement Create(IGdiWrapper wrapper, Document.Block block)
        {
            // The tests run in order, so the first matching type wins for a subclass. A null block
            // matches none of them and fails at GetType in the throw line.
            if (block as Document.Paragraph != null) return new ParagraphLayout(wrapper, block as Document.Paragraph);
            if (block as Document.Table != null) return new TableLayout(wrapper, block as Document.Table);
            if (block as Document.PrintImage != null) return new ImageLayout(wrapper, block as Document.PrintImage);
            throw new PrintException("Create: The type of block was not recognised: " + block.GetType() + " could not be mapped to a layout");
        }
    }
}
