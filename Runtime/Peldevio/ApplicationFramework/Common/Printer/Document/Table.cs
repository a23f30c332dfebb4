/*
 * Describes a table block as a list of column definitions and a list of rows, both created by the
 * constructor, plus a stored flag about rows breaking across pages.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// a table
    /// </summary>
    public class Table : Block
    {
        private IList<TableColumn> m_columns;

        private IList<TableRow> m_tableRowGroup;

        private bool m_allowRowToBreakAcrossPages;

        /// <summary>
        /// Constructor
        /// </summary>
        public Table()
        {
            // Both lists start empty and never null, and their setters are private, so callers
            // fill the returned lists instead of replacing them.
            Columns = new List<TableColumn>();
            TableRowGroup = new List<TableRow>();
        }

        /// <summary>
        /// returns the column collection
        /// </summary>
        public IList<TableColumn> Columns
        {
            get { return m_columns; }
            private set { m_columns = value; }
        }

        /// <summary>
        /// returns the row collection
        /// </summary>
        public IList<TableRow> TableRowGroup
        {
            get { return m_tableRowGroup; }
            private set { m_tableRowGroup = value; }
        }

        /// <summary>
        /// Stays false unless set, since the constructor leaves it alone; this class only stores
        /// the value.
        /// </summary>
        public bool AllowRowToBreakAcrossPages
        {
            get { return m_allowRowToBreakAcrossPages; }
            set { m_allowRowToBreakAcrossPages = value; }
        }
    }
}
