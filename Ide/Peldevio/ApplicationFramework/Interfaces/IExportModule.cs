/*
 * An import/export module that exports either a collection of objects or property dictionaries
 * with a chosen header type, returning a bool.
 */
using System.Collections;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IExportModule: IImportExportModule
    {
        bool Export(ICollection exportObjects);
        bool Export(IList<Dictionary<string, string>> propertyDictionaries, ImportExportHeaderTypes fileHeaderType);
    }
}
