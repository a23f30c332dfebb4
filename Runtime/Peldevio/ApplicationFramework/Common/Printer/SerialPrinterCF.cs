/*
 * Prints a flow document to a serial printer as plain text. On first use, PrintAllPages opens the
 * port through SerialPortFactory, with the handshake taken from the device settings. It then
 * renders the document block by block into a PageAwareStringBuilder and writes the resulting text
 * in a single call. Paragraphs become lines of text, and tables become fixed-width rows whose
 * column widths come from the longest cell text in each column. Device must be set before the
 * first print, and the port created then is kept and reused by later prints even if Device is
 * changed.
 */
#region Imports

using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using Core.Api.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Common.Printer.SerialPrinter;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Printer;

#endregion

namespace Peldevio.ApplicationFramework.Common.Printer
{
    /// <summary>
    /// Serialプリンタのプリンタークラスです。
    /// </summary>
    [PlatformFactoryMultiAssembly(typeof(ISerialPrinterCF))]
    public class SerialPrinterCF : ISerialPrinterCF, IPrinterCF
    {
        #region Field

        /// <summary>
        /// シリアルポートファクトリ
        /// </summary>
        private readonly SerialPortFactory serialPortFactory;

        /// <summary>
        /// ReadTimeout
        /// </summary>
        private const int ReadTimeout = 4;

        /// <summary>
        /// WriteTimeout
        /// </summary>
        private const int WriteTimeout = 4;

        /// <summary>
        /// シリアルポート
        /// </summary>
        private ISerialPort serialPort;

        /// <summary>
        /// プリンターデバイス
        /// </summary>
        private IPrinterDevice printerDevice;

        #endregion

        #region Constructor

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public SerialPrinterCF()
            : this(new SerialPortFactory())
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="serialPortFactory">シリアルポートファクトリ</param>
        internal SerialPrinterCF(SerialPortFactory serialPortFactory)
        {
            // The factory is held for the lifetime of the printer and is used once, when the first
            // print opens the port.
            this.serialPortFactory = serialPortFactory;
        }

        #endregion

        #region IPrinter Interface

        /// <summary>
        /// プリンタデバイス設定へのアクセス
        /// </summary>
        protected virtual IPrinterDevice Device
        {
            get
            {
                return this.printerDevice;
            }

            set
            {
                this.printerDevice = value;
            }
        }

        /// <summary>
        /// FlowDocumentの全ページを印刷する
        /// </summary>
        /// <param name="flowDocument">印刷するFlowDocument</param>
        protected virtual void PrintAllPages(IFlowDocument flowDocument)
        {
            if (this.serialPort == null)
            {
                this.CreateDevice();
            }

            // The cast requires the document to be a FlowDocument. Any other IFlowDocument
            // implementation throws InvalidCastException here, before anything is sent.
            var text = this.CreateText((FlowDocument)flowDocument);

            // The whole document, including the closing page break, goes to the port in one write.
            this.serialPort.Write(text);
        }

        /// <summary>
        /// プリンタデバイス設定へのアクセス
        /// </summary>
        IPrinterDevice IPrinterCF.Device
        {
            get
            {
                return this.Device;
            }

            set
            {
                this.Device = value;
            }
        }

        /// <summary>
        /// FlowDocumentの全ページを印刷する
        /// </summary>
        /// <param name="flowDocument">印刷するFlowDocument</param>
        [DebuggerStepThrough]
        void IPrinterCF.PrintAllPages(IFlowDocument flowDocument)
        {
            // This forwards to the protected virtual method so a subclass can change printing
            // while callers keep using the interface.
            this.PrintAllPages(flowDocument);
        }

        #endregion

        #region Private Method

        /// <summary>
        /// デバイスを生成してポートを開く
        /// </summary>
        private void CreateDevice()
        {
            this.serialPort = this.serialPortFactory.Create(this.Device);

            // The handshake is set before Open, so the port starts with the flow control the
            // device asks for.
            this.serialPort.Handshake = this.GetHandshake();
            this.serialPort.Open();
        }

        /// <summary>
        /// プリントデバイスに送信する文字列を生成する
        /// </summary>
        /// <param name="flowDocument">印刷するFlowDocument</param>
        /// <returns>生成した文字列</returns>
        private string CreateText(FlowDocument flowDocument)
        {
            var textBuilder = new PageAwareStringBuilder(this.Device);

            MakePrintableDocument(flowDocument, textBuilder);
            // The output ends with a PageBreak, which writes a form feed when the device has a
            // page length.
            textBuilder.PageBreak();

            return textBuilder.ToString();
        }

        /// <summary>
        /// 印刷するドキュメントを作成する
        /// </summary>
        /// <param name="blockCollection">印刷するドキュメント</param>
        /// <param name="builder">生成する文字列用のPageAwareStringBuilderインスタンス</param>
        private void MakePrintableDocument(BlockCollection blockCollection, PageAwareStringBuilder builder)
        {
            foreach (var block in blockCollection.Blocks)
            {
                // A block marked to start a new page gets a break before its content. Block types
                // other than Paragraph and Table add nothing else.
                var isPageBreakPapare = block.PageBreakBefore;
                if (isPageBreakPapare)
                {
                    builder.PageBreak();
                }

                var paragraph = block as Paragraph;
                if (paragraph != null)
                {
                    this.MakePrintableParagraph(paragraph, builder);
                    continue;
                }

                var table = block as Table;
                if (table != null)
                {
                    this.MakePrintableTable(table, builder);
                }
            }
        }

        /// <summary>
        /// 表形式のドキュメント文字列を生成する
        /// </summary>
        /// <param name="table">表あらわすドキュメント</param>
        /// <param name="builder">文字列を生成するPageAwareStringBuilderインスタンス</param>
        private void MakePrintableTable(Table table, PageAwareStringBuilder builder)
        {
            // The cell texts are read once into a matrix, so the width pass and the output pass
            // use the same strings.
            var textMatrix = this.CreateTableTextMatrix(table);
            var columnWidths = this.CreateTableColumnWidths(textMatrix, table);

            for (var rowIndex = 0; rowIndex < table.TableRowGroup.Count; rowIndex++)
            {
                this.StartRowPageBreak(table, rowIndex, builder);

                for (var columnIndex = 0; columnIndex < table.Columns.Count; columnIndex++)
                {
                    var tableCell = table.TableRowGroup[rowIndex].Cells[columnIndex];
                    var width = this.GetColumnWidth(columnIndex, columnWidths, tableCell);
                    var text = this.CreateCellText(textMatrix, rowIndex, columnIndex, width);

                    builder.Append(text);
                    // ColSpan counts the extra columns the cell covers, so those columns are
                    // skipped. With ColSpan 1 at column 0, the loop's own increment brings the
                    // next cell to column 2.
                    columnIndex += tableCell.ColSpan;
                }

                // Each table row becomes exactly one line, which the builder cuts to the page
                // width.
                builder.AppendLine();
            }
        }

        /// <summary>
        ///　表の行をページをまたいで使った時に改ページをする
        /// </summary>
        /// <param name="table">行あらわすドキュメント</param>
        /// <param name="rowIndex">Tableの行数</param>
        /// <param name="builder">文字列を生成するPageAwareStringBuilderインスタンス</param>
        private void StartRowPageBreak(Table table, int rowIndex, PageAwareStringBuilder builder)
        {
            // A row starts a new page when the block of any of its cells is marked
            // PageBreakBefore.
            var newPage = table.TableRowGroup[rowIndex].Cells.Any(cell => cell.Block.PageBreakBefore);
            if (!newPage)
            {
                return;
            }

            builder.PageBreak();
        }

        /// <summary>
        /// セルに入れる文字列を生成します。
        /// </summary>
        /// <param name="textMatrix">テーブルの文字列を格納した二次元配列</param>
        /// <param name="rowIndex">Tableの行数</param>
        /// <param name="columnIndex">Tableの列数</param>
        /// <param name="columnWidth">表の横幅</param>
        /// <returns>セル内文字</returns>
        private string CreateCellText(string[,] textMatrix, int rowIndex, int columnIndex, int columnWidth)
        {
            // A width equal to or less than the text length cuts the text to that width. A larger
            // width pads the text with spaces, so "hello" at width 9 becomes "hello" plus four
            // spaces.
            if (columnWidth <= textMatrix[rowIndex, columnIndex].Length)
            {
                return this.CreateMaxWidthText(textMatrix, rowIndex, columnIndex, columnWidth);
            }

            return textMatrix[rowIndex, columnIndex].PadRight(columnWidth);
        }

        /// <summary>
        /// セルに入れる横幅いっぱい使った文字列を生成します。
        /// </summary>
        /// <param name="textMatrix">テーブルの文字列を格納した二次元配列</param>
        /// <param name="rowIndex">Tableの行数</param>
        /// <param name="columnIndex">Tableの列数</param>
        /// <param name="columnWidth">表の横幅</param>
        /// <returns>横幅いっぱいに使った文字列</returns>
        private string CreateMaxWidthText(string[,] textMatrix, int rowIndex, int columnIndex, int columnWidth)
        {
            return textMatrix[rowIndex, columnIndex].Substring(0, columnWidth);
        }

        /// <summary>
        /// セルを最大どの程度まで使えるか求めます。
        /// </summary>
        /// <param name="columnIndex">Tableの列数</param>
        /// <param name="columnWidths">表の横幅の配列、列毎の文字列の最大値を格納</param>
        /// <param name="tableCell">表のセルに関する情報を格納した変数</param>
        /// <returns>セルの横幅</returns>
        private int GetColumnWidth(int columnIndex, int[] columnWidths, TableCell tableCell)
        {
            const int CellSpace = 4;

            var cellSpace = CellSpace;

            // The last column gets no extra gap of 4 spaces. The check looks at the column where
            // the cell starts.
            var isLastColumn = columnIndex == columnWidths.Length - 1;
            if (isLastColumn)
            {
                cellSpace = 0;
            }

            if (tableCell.ColSpan == 0)
            {
                return columnWidths[columnIndex] + cellSpace;
            }

            // A spanning cell takes the widths of its own column and its ColSpan following
            // columns, plus the gaps between them. With widths [5, 6, 4], a cell at column 0 with
            // ColSpan 1 gets 5 + 6 + 4 + 4 = 19.
            return columnWidths.Skip(columnIndex).Take(tableCell.ColSpan + 1).Sum() +
                   (CellSpace * tableCell.ColSpan) + cellSpace;
        }

        /// <summary>
        /// 列ごとの横幅を求めます。
        /// </summary>
        /// <param name="textMatrix">テーブルの文字列を格納した二次元配列</param>
        /// <param name="table">Table</param>
        /// <returns>列ごとの横幅</returns>
        private int[] CreateTableColumnWidths(string[,] textMatrix, Table table)
        {
            const int HeaderCellWidth = 4;

            var columnWidths = new int[table.Columns.Count];
            for (int columnIndex = 0; columnIndex < table.Columns.Count; columnIndex++)
            {
                var columnWidth = 0;
                for (var rowIndex = 0; rowIndex < table.TableRowGroup.Count; rowIndex++)
                {
                    // Cells that span columns are left out, so a long merged cell does not widen
                    // the first column it covers.
                    if (table.TableRowGroup[rowIndex].Cells[columnIndex].ColSpan > 0)
                    {
                        continue;
                    }

                    // Cell texts "ab" and "hello" give a width of 5. A column whose texts are all
                    // shorter than 4 still gets width 4.
                    columnWidth = Math.Max(textMatrix[rowIndex, columnIndex].Length, columnWidth);
                }

                //最小ヘッダー幅に合わせる
                columnWidths[columnIndex] = Math.Max(columnWidth, HeaderCellWidth);
            }

            return columnWidths;
        }

        /// <summary>
        /// 表を印刷できる形に文字列行列を作ります。
        /// </summary>
        /// <param name="table">Table</param>
        /// <returns>表を印刷できる形に作った文字列行列</returns>
        private string[,] CreateTableTextMatrix(Table table)
        {
            // The matrix has one entry per row and column, so each row's Cells must hold at least
            // Columns.Count entries.
            var textMatrix = new string[table.TableRowGroup.Count, table.Columns.Count];
            for (var rowIndex = 0; rowIndex < table.TableRowGroup.Count; rowIndex++)
            {
                for (var columnIndex = 0; columnIndex < table.Columns.Count; columnIndex++)
                {
                    var tableCell = table.TableRowGroup[rowIndex].Cells[columnIndex];
                    textMatrix[rowIndex, columnIndex] = this.CreateCellString(tableCell);
                }
            }

            return textMatrix;
        }

        /// <summary>
        /// Tableのセルの要素の文字列を取得する
        /// </summary>
        /// <param name="cell">Tableのセル</param>
        /// <returns>Tableのセルの文字列</returns>
        private string CreateCellString(TableCell cell)
        {
            // Only the text of a paragraph's first inline is used. An empty cell, a block that is
            // not a paragraph, a paragraph with no inlines or a null text all give an empty
            // string, so the matrix never holds null.
            if (cell.Block == null)
            {
                return string.Empty;
            }

            var paragraph = cell.Block as Paragraph;
            if (paragraph == null || paragraph.Inline.FirstOrDefault() == null)
            {
                return string.Empty;
            }

            var text = paragraph.Inline.First().Text;
            if (text == null)
            {
                return string.Empty;
            }

            return text;
        }

        /// <summary>
        /// 段落を印刷できるドキュメントの文字列を作成します。
        /// </summary>
        /// <param name="paragraph">段落を表わすドキュメント</param>
        /// <param name="builder">文字列を作成するビルダ</param>
        private void MakePrintableParagraph(Paragraph paragraph, PageAwareStringBuilder builder)
        {
            // Each LineBreak inline ends the current line, and the text of every other inline is
            // joined onto the line being built.
            foreach (var inline in paragraph.Inline)
            {
                var linebreak = inline as LineBreak;
                if (linebreak != null)
                {
                    builder.AppendLine();

                    continue;
                }

                builder.Append(inline.Text);
            }

            // The first call ends the paragraph's last line, and the second adds a blank line
            // after the paragraph.
            builder.AppendLine().AppendLine();
        }

        /// <summary>
        /// ハンドシェイク
        /// </summary>
        /// <returns>シリアルポートのハンドシェイク</returns>
        private Handshake GetHandshake()
        {
            // Only RequestToSend maps to hardware flow control. Every other setting, including
            // none, becomes XOnXOff.
            if (this.Device.Handshake == HandshakeType.RequestToSend)
            {
                return Handshake.RequestToSend;
            }

            return Handshake.XOnXOff;
        }

        #endregion
    }
}
