/*
 * A DataTable subtype that only forwards the table name to its base.
 */
using System.Data;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class DontShowInPropertyGridDataTable : DataTable
    {
        public DontShowInPropertyGridDataTable(string tableName)
            : base(tableName)
        {
        }
    }
}
