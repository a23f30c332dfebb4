// Stand-in for FlexCel.Core (FlexCel, paid, not served): the workbook contract, a cell's value and a rich string.
namespace FlexCel.Core
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>A workbook: its sheets, the active one's cells, and saving.</summary>
    public abstract class ExcelFile : IEnumerable<CellValue>
    {
        public abstract int SheetCount { get; }

        /// <summary>1-based index of the sheet the enumeration walks.</summary>
        public abstract int ActiveSheet { get; set; }

        public abstract void Save(string fileName);

        /// <summary>Writes a cell of the active sheet (1-based row and column).</summary>
        internal abstract void SetCellValue(int row, int col, object value);

        /// <summary>The active sheet's cells that hold a value.</summary>
        public abstract IEnumerator<CellValue> GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    /// <summary>One cell of the active sheet.</summary>
    public sealed class CellValue
    {
        internal CellValue(int row, int col, object value)
        {
            this.Row = row;
            this.Col = col;
            this.Value = value;
        }

        public int Row { get; }

        public int Col { get; }

        public object Value { get; }
    }

    /// <summary>A text argument of a template function.</summary>
    public sealed class TRichString
    {
        public TRichString(string value)
        {
            this.Value = value;
        }

        public string Value { get; }

        public override string ToString()
        {
            return this.Value;
        }
    }
}
