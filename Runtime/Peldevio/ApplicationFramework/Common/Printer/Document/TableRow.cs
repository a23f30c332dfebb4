using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// Represents a row of a table.
    /// </summary>
    public class TableRow
    {
        private IList<TableCell> m_cells;

        private float m_height;

        public TableRow()
        {
            Cells = new List<TableCell>();
            // NaN means auto height from the tallest cell; check it with float.IsNaN.
            Height = AutoHeight;
        }


        /// <summary>
        /// Constant to indicate that the height of a table row should be set automatically depending on the height of its tallest cell.
        /// </summary>
        public static float AutoHeight
        {
            get { return float.NaN; }
        }

        /// <summary>
        /// returns a collection of cells
        /// </summary>
        public IList<TableCell> Cells
        {
            get { return m_cells; }
            private set { m_cells = value; }
        }

        /// <summary>
        /// returns the height
        /// </summary>
        public float Height
        {
            get { return m_height; }
            set { m_height = value; }
        }
    }
}
