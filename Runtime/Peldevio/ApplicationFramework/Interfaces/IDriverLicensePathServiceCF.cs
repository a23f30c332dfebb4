namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Where the licence files of the controller drivers (third-party drivers and security keys) are kept.
    /// </summary>
    public interface IDriverLicensePathServiceCF
    {
        /// <summary>
        /// Gets the folder that holds a folder of licence files for each driver.
        /// </summary>
        string GenerateLicenseDirectoryPath();

        /// <summary>
        /// Gets the driver's name as a folder name: the characters a path can't hold are replaced.
        /// </summary>
        string GeneratePathSafeDriverName(IDataSourceContainer dataSource);

        /// <summary>
        /// Gets the file name of the driver's licence file.
        /// </summary>
        string GenerateThirdPartyLicenseExistingFileName(IDataSourceContainer dataSource);

        /// <summary>
        /// Gets the full path of the driver's licence file.
        /// </summary>
        string GenerateFullLicensePath(IDataSourceContainer dataSource);
    }
}
