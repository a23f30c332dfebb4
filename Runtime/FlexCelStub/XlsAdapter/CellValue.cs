/*
 * Defines the spreadsheet data shapes: a cell as row, column and value, a format with wrap flag
 * and font, a font with name, Size20, color, underline and style, a color as an int RGB plus color
 * type, a rich-text run, page margins, and a workbook. The workbook is itself a list of cells, so
 * cells are added and walked with the List<CellValue> members, while the active sheet, sheet count
 * and print options sit in its own fields. Formats hold their font by reference, while runs point
 * to fonts through a FontIndex that matches the parameter of XlsFile.GetFont.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using FlexCelStub.Core;
using log4net;

namespace FlexCelStub.XlsAdapter
{
    public sealed class CellValue
    {
        private int _row;
        private int _col;
        /// <summary>
        /// Typed as object, so a cell may hold any value, including null, and readers must check
        /// its type before use.
        /// </summary>
        private object _cellValue;

        public int Row
        {
            get { return _row; }
            set { _row = value; }
        }

        public int Col
        {
            get { return _col; }
            set { _col = value; }
        }

        public object Value
        {
            get { return _cellValue; }
            set { _cellValue = value; }
        }
    }

    public sealed class TFlxFormat
    {
        /// <summary>
        /// Typed as object, matching the format parameter of StringFormatter.Format.
        /// </summary>
        private object _format;
        private bool _wrapText;
        private TFlxFont _font;

        public object Format
        {
            get { return _format; }
            set { _format = value; }
        }

        public bool WrapText
        {
            get { return _wrapText; }
            set { _wrapText = value; }
        }

        public TFlxFont Font
        {
            get { return _font; }
            set { _font = value; }
        }
    }

    public sealed class TExcelColor
    {
        /// <summary>
        /// The whole colour is packed in one int; no channel split or range check is applied here.
        /// </summary>
        private int _rgb;
        private TColorType _colorType;

        public int RGB
        {
            get { return _rgb; }
            set { _rgb = value; }
        }

        public TColorType ColorType
        {
            get { return _colorType; }
            set { _colorType = value; }
        }
    }

    public sealed class TRTFRun
    {
        /// <summary>
        /// Object-typed so it can be passed straight to XlsFile.GetFont(object).
        /// </summary>
        private object _fontIndex;
        /// <summary>
        /// Stored as given; no range or sign check is made.
        /// </summary>
        private int _firstChar;
        public object FontIndex
        {
            get { return _fontIndex; }
            set { _fontIndex = value; }
        }
        public int FirstChar
        {
            get { return _firstChar; }
            set { _firstChar = value; }
        }
    }

    public sealed class TFlxFont
    {
        private TFlxUnderline _underline;
        private string _name;
        /// <summary>
        /// Float, so fractional sizes are kept exactly as set.
        /// </summary>
        private float _size20;
        private TExcelColor _color;
        private TFlxFontStyles _style;

        public TFlxUnderline Underline
        {
            get { return _underline; }
            set { _underline = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public float Size20
        {
            get { return _size20; }
            set { _size20 = value; }
        }

        public TExcelColor Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public TFlxFontStyles Style
        {
            get { return _style; }
            set { _style = value; }
        }
    }

    /// <summary>
    /// Inherits List&lt;CellValue&gt;, so duplicate row and column pairs can coexist and order is
    /// insertion order; nothing here keys cells by position.
    /// </summary>
    public sealed class XlsFile : List<CellValue>
    {
        private int _activeSheet;
        private int _sheetCount;
        private TPrintOptions _printOptions;

        /// <summary>
        /// Leaves ActiveSheet and SheetCount at 0 and PrintOptions null until they are set.
        /// </summary>
        public XlsFile()
        {
        }
        public XlsFile(string templateFilePath) 
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// ActiveSheet is not checked against SheetCount; any int is kept.
        /// </summary>
        public int ActiveSheet
        {
            get { return _activeSheet; } 
            set { _activeSheet = value; }
        }

        public int SheetCount
        {
            get { return _sheetCount; }
            set { _sheetCount = value; }
        }

        public TPrintOptions PrintOptions
        {
            get { return _printOptions; }
            set { _printOptions = value; }
        }

        /// <summary>
        /// Returns an int index, the same type GetFormat takes, so the two calls chain: format
        /// index first, then the TFlxFormat.
        /// </summary>
        public int GetCellFormat(object row, object col)
        {
            throw new NotImplementedException();
        }

        public int GetColWidth(int col)
        {
            throw new NotImplementedException();
        }

        public double GetCanvasDpiX()
        {
            throw new NotImplementedException();
        }

        public double GetCanvasDpiY()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes object so a TRTFRun.FontIndex can be passed without a cast.
        /// </summary>
        public TFlxFont GetFont(object fontIndex)
        {
            throw new NotImplementedException();
        }

        public TFlxFormat GetFormat(int cellFormatIndex)
        {
            throw new NotImplementedException();
        }

        public TXlsMargins GetPrintMargins()
        {
            throw new NotImplementedException();
        }

        public int GetRowHeight(int v1, bool v2)
        {
            throw new NotImplementedException();
        }

        public TRichString GetStringFromCell(int row, int col)
        {
            throw new NotImplementedException();
        }

        public bool HasHPageBreak(int row)
        {
            throw new NotImplementedException();
        }

        public void Open(Stream s)
        {
            throw new NotImplementedException();
        }

        public void Save(string outputFilePath)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Four float margins stored without unit conversion or validation.
    /// </summary>
    public sealed class TXlsMargins
    {
        private float _left;
        private float _top;
        private float _right;
        private float _bottom;

        public float Left
        {
            get { return _left; }
            set { _left = value; }
        }

        public float Top
        {
            get { return _top; }
            set { _top = value; }
        }

        public float Right
        {
            get { return _right; }
            set { _right = value; }
        }

        public float Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }
    }
}
