namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// a column in a table
    /// </summary>
    public class TableColumn
    {
        private float m_width;

        /// <summary>
        /// Constructor
        /// </summary>
        public TableColumn()
        {
            // NaN marks automatic width, and NaN never equals itself, so test it with float.IsNaN
            // rather than ==.
            Width = SizeToAvailable;
        }

        /// <summary>
        /// Constant to indicate that the width of a column should be set automatically depending on the available space.
        /// </summary>
        public static float SizeToAvailable
        {
            get { return float.NaN; }
        }

        /// <summary>
        /// returns the width of this column
        /// </summary>
        public float Width
        {
            get { return m_width; }
            set { m_width = value; }
        }
    }
}
