// Stands in for the driver import-module interop (Peldevio.ApplicationFramework.Interop.ImportModuleManager), a native COM library not in the repository.
namespace Peldevio.ApplicationFramework.Interop.ImportModuleManager
{
    using System.Collections;

    public class ImportModuleManager
    {
        /// <summary>The import modules a driver offers: none, as no native driver is present.</summary>
        public ArrayList GetImportModules(object driverObject)
        {
            return new ArrayList();
        }
    }
}
