namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions
{
    /// <summary>
    /// Service responsible for cryptographic signing and verification in build process.
    /// </summary>
    internal interface IBuildEncryptionService
    {
        /// <summary>
        /// Appends target signature to signature file.
        /// </summary>
        /// <param name="targetName">Name of the target.</param>
        void SignTarget(string targetName);

        /// <summary>
        /// Signs and updates the signature file of a Data source.
        /// </summary>
        /// <param name="dataSourceName">Name of the DataSource.</param>
        void SignDataSource(string dataSourceName);

        /// <summary>
        /// Sign managed and resolved unmanaged files. Creates and saves signature files.
        /// </summary>
        /// <param name="files">The files to be signed.</param>
        void SignFiles(params string[] files);

        /// <summary>
        /// Verify all files.
        /// </summary>
        void VerifyFiles();
    }
}
