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

        /// <summary>
        /// Writes the plain copies of the project's encrypted script files under the given paths, for the compiler.
        /// </summary>
        void ProcessOutputAssemblies(string[] paths);

        /// <summary>
        /// Decrypts the project's XML files under the project path, for the build.
        /// </summary>
        void ProcessBuildFiles(string projectPath);

        /// <summary>
        /// After a build: deletes the plain script copies and encrypts the project's XML files again.
        /// </summary>
        void DecryptProject();

        /// <summary>
        /// Deletes the deploy folder of the build under the given path.
        /// </summary>
        void DeleteDeployDirectory(string name);
    }
}
