namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Rule used to match imported items.
    /// </summary>
    public enum ImportRule
    {
        /// <summary>
        /// Match by name.
        /// </summary>
        Name = 0,

        /// <summary>
        /// Match by data type.
        /// </summary>
        DataType = 1
    }
}
