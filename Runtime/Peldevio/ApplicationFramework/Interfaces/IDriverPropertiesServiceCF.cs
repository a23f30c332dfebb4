namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Driver Properties Service Interface
    /// </summary>
    public interface IDriverPropertiesServiceCF
    {
        /// <summary>
        /// Saves properties.
        /// </summary>
        /// <param name="destinationPath">The destination path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="dataSourceContainer">The data source container.</param>
        void SaveProperties(string destinationPath, string fileName, IDataSourceContainer dataSourceContainer);

        // Load in the properties a of driver.
        /// <summary>
        /// Loads the properties.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="dataSourceContainer">The data source container.</param>
        bool LoadProperties(string sourcePath, string fileName, IDataSourceContainer dataSourceContainer);

        /// <summary>
        /// Deletes the properties.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="fileName">Name of the file.</param>
        void DeleteProperties(string path, string fileName);
    }
}
