namespace Peldevio.ApplicationFramework.Generic
{
    /// <summary>
    /// Texts the import/export tool names itself with.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Name of the import/export tool.
        /// </summary>
        public static string ImportExportTool
        {
            get { return nameof(ImportExportTool); }
        }
    }
}
