/*
 * Declares two export calls for a collection: one takes a flag for showing results, and the other
 * takes dialog options alongside the import and export options.
 */
using System.Collections;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Only the named properties are exported.
    /// </summary>
    public interface IExportService
    {
        void Export(ICollection exportObjects, string[] propertiesToExport, IImportExportOptions exportOptions, bool showResults);

        void Export(ICollection exportObjects, string[] propertiesToExport, IExportDialogOptions exportDialogOptions, IImportExportOptions exportOptions);
    }
}
