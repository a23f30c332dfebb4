using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract DriverLicenseService implements; the members its callers use.
    /// </summary>
    public interface IDriverLicenseServiceIde
    {
        Task DisplayLicenseFile(IDataSourceContainer dataSource);
        Task UpdateDriverLicenseIfNeededAsync(IDataSourceContainer dataSource);
        void CreateAndDisplayImportModuleLicensesFile();
    }
}
