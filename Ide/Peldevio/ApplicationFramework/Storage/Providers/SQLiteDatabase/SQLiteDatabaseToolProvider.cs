/*
 * Publishes a runtime tool through MEF as an IRuntimeToolProvider; its whole behavior comes from
 * RuntimeToolBase, which is closed over SQLiteDatabaseToolCF.
 */
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase
{
    [Export(typeof(IRuntimeToolProvider))]
    public sealed class SQLiteDatabaseToolProvider : RuntimeToolBase<SQLiteDatabaseToolCF>
    {
    }
}
