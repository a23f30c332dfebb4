/*
 * Holds the font settings of one imported element: a font type name, a size and the italic, bold
 * and underline flags. The type name, italic and underline are fixed when the object is built,
 * while the size and bold flag can still be changed afterwards.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    public class FontHolder
    {
        private readonly string _fontType;
        private int _fontSize;
        private readonly bool _italic;
        private bool _bold;
        private readonly bool _underline;

        public FontHolder(string fontType, int fontSize, bool italic, bool bold, bool underline)
        {
            _fontType = fontType;
            _fontSize = fontSize;
            _italic = italic;
            _bold = bold;
            _underline = underline;
        }

        public string FontType => _fontType;

        /// <summary>
        /// The size is stored as given; no range is checked, so zero or negative values are kept.
        /// </summary>
        public int FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        public bool Italic => _italic;

        public bool Bold
        {
            get { return _bold; }
            set { _bold = value; }
        }

        public bool Underline => _underline;
    }
}
