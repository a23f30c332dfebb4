namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Specifies a type of storage location for an exported file.
    /// </summary>
    /// <seealso cref="IDatabaseExportService"/>
    public enum ExportDirectory
    {
        /// <summary>
        /// Allows you to search for a storage location by means of a file dialog.
        /// </summary>
        Browse,

        /// <summary>
        /// Allows you to specify the file storage location explicitly in the <b>targetPath</b> argument of the <i>Export()</i> method.
        /// </summary>
        FilePath,

        /// <summary>
        /// Allows you to store the file in the internal memory of the target device.
        /// </summary>
        MemoryCard,

        /// <summary>
        /// Allows you to store the file in the folder /ProjectFiles on the target device.
        /// </summary>
        ProjectFiles,

        /// <summary>
        /// Allows you to store the file on a USB storage device connected to the target device.
        /// </summary>
        USB
    }
}
