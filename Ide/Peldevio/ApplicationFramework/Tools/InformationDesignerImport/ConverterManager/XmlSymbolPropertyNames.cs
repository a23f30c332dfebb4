namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Property names the symbol converters read from a symbol element of the older designer's project
    /// file: the names <see cref="ConverterTagConstants"/> reads for the same values.
    /// </summary>
    internal static class XmlSymbolPropertyNames
    {
        /// <summary>
        /// The symbol a (static) symbol shows.
        /// </summary>
        public const string SymbolName = ConverterTagConstants.StaticSymbolSymbol;

        /// <summary>
        /// The colour made transparent in the symbol's bitmap.
        /// </summary>
        public const string Transparent = ConverterTagConstants.SymbolTransparent;
    }
}
