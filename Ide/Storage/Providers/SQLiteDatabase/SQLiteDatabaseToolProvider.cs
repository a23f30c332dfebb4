/*
 * Exports through MEF a runtime tool provider whose behavior all comes from RuntimeToolBase over
 * SQLiteDatabaseToolCF.
 */
using Core.Api.RuntimeControl;
using Storage.RuntimeControl;
using System.ComponentModel.Composition;

using Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase;

namespace Storage.Providers.SQLiteDatabase
{
    [Export(typeof(IRuntimeToolProvider))]
    public sealed class SQLiteDatabaseToolProvider : RuntimeToolBase<SQLiteDatabaseToolCF>
    {
        /// <summary>
        /// MEF instantiates the export through this parameterless constructor.
        /// </summary>
        public SQLiteDatabaseToolProvider()
            : base()
        {
        }
    }
}
