namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines how the header of an import/export file is interpreted.
    /// </summary>
    public enum ImportExportHeaderTypes
    {
        /// <summary>
        /// The file's first line may be a comment instead of property names.
        /// </summary>
        OptionalComment = 0,
        /// <summary>
        /// The file's first line holds the property names for each column.
        /// </summary>
        ContainsPropertyNames = 1,
        /// <summary>
        /// The file's first line is skipped on import.
        /// </summary>
        SkipFirstLine,
        /// <summary>
        /// The file's first line holds the column names, which are mapped to the columns.
        /// </summary>
        CsvWithHeader,
        /// <summary>
        /// The whole file is read from its first line.
        /// </summary>
        FirstRow,
        /// <summary>
        /// Only the first row is a header.
        /// </summary>
        FirstRowOnly,
        /// <summary>
        /// The header line holds the standard property names.
        /// </summary>
        HeaderWithStandardNames,
        /// <summary>
        /// The header line holds the property URIs.
        /// </summary>
        HeaderWithUris
    }
}
