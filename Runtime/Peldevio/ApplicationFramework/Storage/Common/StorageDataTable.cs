/*
 * Pairs a DataTable with the column descriptions for its columns; disposing the pair disposes the
 * table.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Peldevio.ApplicationFramework.Storage.Common
{
    public sealed class StorageDataTable : IDisposable
    {
        public DataTable DataTable { get; set; }

        public IEnumerable<IStorageColumnType> ColumnTypes { get; set; }

        #region IDisposable Members
        public void Dispose()
        {
            // Only the DataTable is released; ColumnTypes is left untouched.
            DataTable.Dispose();
        }
        #endregion
    }
}
