using System.Collections;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Only the named properties are exported. minimalUi defaults to false.
    /// </summary>
    public interface IExportService
    {
        void Export(ICollection exportObjects, string[] propertiesToExport, bool minimalUi = false);
    }
}
