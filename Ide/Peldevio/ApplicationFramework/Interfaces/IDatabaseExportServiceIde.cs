/*
 * Lists the database export items, each of which names a database.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDatabaseExportServiceIde
    {
        IList<IDatabaseExportItemInfo> DatabaseNames { get; }
    }
}
