/*
 * Exports resource items for the named languages through an export module, separating fields with
 * the given delimiter.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IMultiLanguageExporter
    {
        void Export(IExportModule exportModule, IEnumerable<IResourceItem> resourceItemList, IList<string> languageNames, char delimiter);
    }
}
