namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// a table cell
    /// </summary>
    public class TableCell
    {
        private Block m_block;

        /// <summary>
        /// Starts at 0 because no value is set in either constructor.
        /// </summary>
        private int m_colSpan;

        private bool m_clipToBoundsX;


        /// <summary>
        /// Constructor
        /// </summary>
        public TableCell()
        {
            // Default cell holds an empty Paragraph, so Block is never null for this constructor.
            Block = new Paragraph();
            // Both constructors turn horizontal clipping on; callers must clear it explicitly.
            ClipToBoundsX = true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="block"></param>
        public TableCell(Block block)
        {
            Block = block;
            ClipToBoundsX = true;
        }

        /// <summary>
        /// returns the cell block
        /// </summary>
        public Block Block
        {
            get { return m_block; }
            private set { m_block = value; }
        }

        /// <summary>
        /// returns the column span
        /// </summary>
        public int ColSpan
        {
            get { return m_colSpan; }
            set { m_colSpan = value; }
        }

        public bool ClipToBoundsX
        {
            get { return m_clipToBoundsX; }
            set { m_clipToBoundsX = value; }
        }
    }
}
