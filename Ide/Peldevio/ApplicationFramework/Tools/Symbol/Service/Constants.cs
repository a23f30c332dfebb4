using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Controls.Symbol;

namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
    /// <summary>
    /// The names of the symbol archive the IDE's build writes. The archive, its manifest and the
    /// manifest's elements and attributes are the ones the runtime reads (SymbolServiceCF and
    /// SymbolInfoFactoryCF); the bool the archive writes per symbol is the one bool the runtime
    /// reads, the symbol's transparency.
    /// </summary>
    internal static class Constants
    {
        public const string SYMBOL_LIBRARY_FILE_NAME = SymbolConstants.SymbolZipFileName;
        public const string SYMBOL_ZIP_EXTRACTED_FOLDER = nameof(SYMBOL_ZIP_EXTRACTED_FOLDER);
        public const string SYMBOLS_META_DATA_XML_FILE_NAME = SymbolConstants.SymbolXmlFileName;

        public const string SYMBOLS_XML_NODE = SymbolInfoCF.RootTagName;
        public const string SYMBOL_XML_NODE = SymbolInfoCF.SymbolGroup;
        public const string NAME_XML_ATTRIBUTE = SymbolInfoCF.FileNameAttribute;
        public const string SYMBOL_WIDTH_XML_ATTRIBUTE = SymbolInfoCF.WithAttribute;
        public const string SYMBOL_HEIGHT_XML_ATTRIBUTE = SymbolInfoCF.HeightAttribute;
        public const string IS_SYMBOL_CHANGED_IN_CLASSIC_XML_ATTRIBUTE = SymbolInfoCF.TransparentAttribute;
        public const string FRAME_XML_NODE = SymbolInfoCF.FrameGroup;
        public const string DELAY_XML_ATTRIBUTE = SymbolInfoCF.TimeAttribute;

        /// <summary>
        /// The source file's name, its last write time and the used size, hashed into the entry's comment.
        /// </summary>
        public const string SYMBOL_METADATA_HASH_FORMAT = "{0}|{1}|{2}";
    }
}
