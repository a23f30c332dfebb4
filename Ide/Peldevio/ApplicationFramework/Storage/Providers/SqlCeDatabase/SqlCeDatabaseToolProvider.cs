/*
 * Exports RuntimeToolBase over SqlCeDatabaseTool through MEF as an IRuntimeToolProvider, adding
 * nothing.
 */
using System.ComponentModel.Composition;

using Core.Api.RuntimeControl;

using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Storage.Providers.SqlCeDatabase
{
    [Export(typeof(IRuntimeToolProvider))]
    public sealed class SqlCeDatabaseToolProvider : RuntimeToolBase<SqlCeDatabaseTool>
    {
        /// <summary>
        /// Parameterless and public, so MEF can construct the export.
        /// </summary>
        public SqlCeDatabaseToolProvider()
        {
        }
    }
}
