/*
 * Result of an import: the imported items and a string-to-string rename mapping, both kept as the
 * references passed in.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public class ImportResult<T>
    {
        public ImportResult(IList<T> importedItems, IDictionary<string, string> renameMapping)
        {
            ImportedItems = importedItems;
            RenameMapping = renameMapping;
        }

        public IList<T> ImportedItems { get; private set; }
        public IDictionary<string, string> RenameMapping { get; private set; }
    }
}
