using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// A block of a document (a paragraph, a table or an image), laid out below the block before it.
    /// </summary>
    public abstract class Block
    {
        protected Block()
        {
            // Every block layout reads the padding, so a block starts with none rather than null.
            Padding = new Thickness(0f);
        }

        /// <summary>
        /// Starts a new page before the block.
        /// </summary>
        public bool PageBreakBefore { get; set; }

        /// <summary>
        /// The space between the block's border and its content.
        /// </summary>
        public Thickness Padding { get; set; }
    }
}
