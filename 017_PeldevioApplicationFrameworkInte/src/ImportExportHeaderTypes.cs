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
        ContainsPropertyNames = 1
    }
}
