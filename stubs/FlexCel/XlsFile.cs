// Stand-in for FlexCel.XlsAdapter.XlsFile (FlexCel, paid, not served): an xlsx workbook held in memory through DocumentFormat.OpenXml.
namespace FlexCel.XlsAdapter
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Spreadsheet;
    using FlexCel.Core;
    using XCellValue = DocumentFormat.OpenXml.Spreadsheet.CellValue;

    public class XlsFile : ExcelFile, IDisposable
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly SpreadsheetDocument document;
        private readonly List<WorksheetPart> sheets;
        private int activeSheet = 1;

        public XlsFile(string fileName)
        {
            var bytes = File.ReadAllBytes(fileName);
            this.stream.Write(bytes, 0, bytes.Length);
            this.stream.Position = 0;
            this.document = SpreadsheetDocument.Open(this.stream, true);
            var workbookPart = this.document.WorkbookPart;
            this.sheets = workbookPart.Workbook.Sheets.Elements<Sheet>()
                .Select(s => (WorksheetPart)workbookPart.GetPartById(s.Id))
                .ToList();
        }

        public override int SheetCount => this.sheets.Count;

        public override int ActiveSheet
        {
            get { return this.activeSheet; }
            set
            {
                if (value < 1 || value > this.sheets.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                this.activeSheet = value;
            }
        }

        private SheetData ActiveSheetData => this.sheets[this.activeSheet - 1].Worksheet.GetFirstChild<SheetData>();

        public override void Save(string fileName)
        {
            this.document.Save();
            using (this.document.Clone(fileName, true))
            {
            }
        }

        public override IEnumerator<Core.CellValue> GetEnumerator()
        {
            var cells = this.ActiveSheetData.Elements<Row>().SelectMany(r => r.Elements<Cell>()).ToList();
            foreach (var cell in cells)
            {
                var value = this.ReadValue(cell);
                if (value != null)
                {
                    ParseReference(cell.CellReference, out var row, out var col);
                    yield return new Core.CellValue(row, col, value);
                }
            }
        }

        internal override void SetCellValue(int row, int col, object value)
        {
            var cell = this.FindCell(row, col);
            cell.CellFormula = null;
            if (value is IConvertible convertible && !(value is string) && !(value is bool) && !(value is char) && !(value is DateTime))
            {
                cell.DataType = null;
                cell.InlineString = null;
                cell.CellValue = new XCellValue(convertible.ToDouble(CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
                return;
            }

            cell.CellValue = null;
            cell.DataType = CellValues.InlineString;
            cell.InlineString = new InlineString(new Text(Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty));
        }

        public void Dispose()
        {
            this.document.Dispose();
            this.stream.Dispose();
        }

        private Cell FindCell(int row, int col)
        {
            var reference = ColumnName(col) + row.ToString(CultureInfo.InvariantCulture);
            return this.ActiveSheetData.Elements<Row>().SelectMany(r => r.Elements<Cell>())
                .First(c => c.CellReference == reference);
        }

        private object ReadValue(Cell cell)
        {
            if (cell.DataType != null && cell.DataType.Value == CellValues.InlineString)
            {
                return cell.InlineString?.InnerText;
            }

            var text = cell.CellValue?.Text;
            if (text == null)
            {
                return null;
            }

            if (cell.DataType == null || cell.DataType.Value == CellValues.Number)
            {
                return double.Parse(text, CultureInfo.InvariantCulture);
            }

            if (cell.DataType.Value == CellValues.SharedString)
            {
                return this.document.WorkbookPart.SharedStringTablePart.SharedStringTable
                    .Elements<SharedStringItem>().ElementAt(int.Parse(text, CultureInfo.InvariantCulture)).InnerText;
            }

            if (cell.DataType.Value == CellValues.Boolean)
            {
                return text == "1";
            }

            return text;
        }

        private static void ParseReference(string reference, out int row, out int col)
        {
            col = 0;
            var i = 0;
            for (; i < reference.Length && char.IsLetter(reference[i]); i++)
            {
                col = (col * 26) + (char.ToUpperInvariant(reference[i]) - 'A' + 1);
            }

            row = int.Parse(reference.Substring(i), CultureInfo.InvariantCulture);
        }

        private static string ColumnName(int col)
        {
            var name = string.Empty;
            for (; col > 0; col = (col - 1) / 26)
            {
                name = (char)('A' + ((col - 1) % 26)) + name;
            }

            return name;
        }
    }
}
