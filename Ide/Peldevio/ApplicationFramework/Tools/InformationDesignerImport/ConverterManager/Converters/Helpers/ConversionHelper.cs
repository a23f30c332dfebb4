namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    /// <summary>
    /// Prefixes of the data connection strings the conversion helper service writes.
    /// </summary>
    internal static class ConversionHelper
    {
        /// <summary>
        /// A tag's data connection string: the prefix the conversion helper service puts before
        /// the tag name (GetDataConnectionString).
        /// </summary>
        public const string GlobalDataItemPrefix = "CF:";

        /// <summary>
        /// A read expression's data source name; no code shows it, so it stands for its own name.
        /// </summary>
        public const string ReadGlobalExpressionPrefix = "ReadGlobalExpressionPrefix";
    }
}
