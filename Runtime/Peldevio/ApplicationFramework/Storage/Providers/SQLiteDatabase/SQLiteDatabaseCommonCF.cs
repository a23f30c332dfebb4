using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase
{
    /// <summary>
    /// Storage estimates for SQLite files, in bytes. Every figure is an approximation that is meant
    /// to err on the large side rather than be exact.
    /// </summary>
    public static class SqLiteDatabaseCommonCF
    {
        /// <summary>
        /// Settable so estimates can follow a different page size; it starts equal to
        /// DefaultSQLitePageSize.
        /// </summary>
        public static long DatabasePageSize { get; set; } = 4096;
        /// <summary>
        /// Final estimates are scaled by 16%, e.g. 10000 bytes becomes 11600.
        /// </summary>
        private static double m_DatabaseSafetyMargin = 1.16;
        private static long m_PerRowOverhead = 23;

        /// <summary>
        /// Returns the journal size limit to use for a disk of the given size, in bytes.
        /// </summary>
        public static long AdditionalDatabaseFileMaxSize(long diskSize)
        {
            return SQLiteDatabaseConstantsCF.JournalSizeLimitForTarget(diskSize);
        }

        /// <summary>
        /// The estimate for one table includes its rows, the per-index entries, at least one page
        /// each for the table and its indexes, and the safety margin. Negative counts are not
        /// checked and would shrink the result.
        /// </summary>
        public static long EstimatedDatabaseTableSize(IEnumerable<IStorageColumnType> columnTypes, long numberOfRows,
            long additionalTextLengthPerRow, long numberOfIndices)
        {
            // Enumerates the columns only once here; the row size below still enumerates
            // columnTypes again.
            var columnTypesArray = columnTypes as IStorageColumnType[] ?? columnTypes.ToArray();

            long size = 0;

            // Per-table metadata
            size += 2;

            // Per-column metadata
            size += columnTypesArray.Count();

            // Size of row
            var sizeOfRow = EstimatedDatabaseRowSize(columnTypes, additionalTextLengthPerRow);

            // Add the total size
            size += sizeOfRow*numberOfRows;

            // Add overhead for indices
            size += numberOfIndices*10;

            // Database pages are different sizes for index tables vs data tables
            //   For a data table, the following has to fit in a page => [(within a page) (across pages)]
            //      byte 0-3 - Page #
            //      byte 4-7 - Size of page in bytes
            //      ...      - A few bytes of metadata
            //      byte 9-12 - Size of payload in bytes
            //      byte 13-16 - Row id - 1-5 bytes each
            //   For an index table, the following has to fit in a page => [(within a page) (across pages)]
            //      byte 0-3 - Page #
            //      byte 4-7 - Size of page in bytes
            //      ...      - A few bytes of metadata
            //      byte 9-12 - Size of payload in bytes
            //      ...      - The indexed values - 8 bytes each (for this function, we only support indexing ints, doubles, longs.  Other indexable types don't have constant sizes)
            //                                      - The indexed values are stored twice in each index entry
            //      Then a byte per record to indicate if the value is the same as the last one.  We take the worst-case - which is '1' per row.  This will increase the database size and help compensate for cases when indexed values do not repeat.
            //      Then the index table has a 4 byte Row id

            // Add overhead for pages
            //   Obviously, additional indices and other metadata means more database pages.
            //   It's even worse - the rest of the database is put on one extra page at the end if there are indices and that extra database page is needed to store the indices.
            //   It's even worse than that!  The database can't put data in the same page with index data, so unused portions of the page are wasted.

            for (var indexNumber = 0; indexNumber < numberOfIndices; indexNumber++)
            {
                // Size of index data
                // The index entry includes 2 8-byte values plus the flag
                var indexRowSize = 2*GetColumnDataSize(new StorageColumnType("", typeof (double), false, false)) + 1;

                //   Overhead per row
                size += indexRowSize*numberOfRows;
            }

            // One page for the table plus one page per index. For example, 2 indexes at 4096 bytes
            // per page gives 12288.
            var minimumDatabaseSizeWithIndices = (1 + numberOfIndices)*DatabasePageSize;

            // The floor is applied before the margin, so an empty table with no indexes comes out
            // at 4096 * 1.16 = 4751.
            if (size < minimumDatabaseSizeWithIndices)
            {
                // Even if there are no rows, we need one page for the main database and one page per index.
                size = minimumDatabaseSizeWithIndices;
            }

            // Apply safety margin
            size = (long) (size*m_DatabaseSafetyMargin);

            // The cast to long truncates, so fractional bytes are dropped.
            return size;
        }

        /// <summary>
        /// Estimates the size of a database with no rows. A pageSize of zero means DatabasePageSize
        /// is used; a negative pageSize is not handled.
        /// </summary>
        public static long EstimatedDatabaseEmptySize(long numberOfTables, long numberOfIndices, long pageSize)
        {
            if (pageSize == 0)
            {
                pageSize = DatabasePageSize;
            }

            // 3500 for an empty table.  The extra stuff probably comes from the columnNames row
            var size = 3500L;

            // Each table and each index takes at least one page.
            size += (numberOfTables + numberOfIndices)*pageSize;

            // The database takes up at least 10 pages
            if (size < 10*pageSize)
            {
                // For example, 2 tables at 4096 bytes per page give 3500 + 8192 = 11692, which is
                // below 40960, so 40960 is returned.
                return 10*pageSize;
            }

            // For some reason, database wants to be aligned to page boundaries - which is wasteful at the end of the database - round to up to the next page
            size = (size/pageSize + 1)*pageSize;

            // A size that is already an exact multiple still gains a full page; 3 * 4096 becomes 4
            // * 4096.
            return size;
        }

        /// <summary>
        /// The estimated row size is 23 bytes of overhead, plus each column's data and one header
        /// byte, plus any extra text length. For example, an int column and a string column give 23
        /// + 5 + 26 = 54.
        /// </summary>
        public static long EstimatedDatabaseRowSize(IEnumerable<IStorageColumnType> columnTypes,
            long additionalTextLength)
        {
            // Start with some overhead for a row
            long size = m_PerRowOverhead;

            // Iterate over each column
            foreach (var columnType in columnTypes)
            {
                // Size for the data
                size += GetColumnDataSize(columnType);

                // Size for the metadata #1
                size += 1;
            }

            // Add the size for the text data
            size += additionalTextLength;

            return size;
        }

        /// <summary>
        /// Returns the estimated bytes of stored data for a column type. A null column, a null type
        /// or an unlisted type all count as 8 bytes.
        /// </summary>
        private static long GetColumnDataSize(IStorageColumnType storageColumnType)
        {
            if (storageColumnType == null || storageColumnType.DataType == null)
            {
                return 8;
            }
            // Types are compared by FullName, so a specific enum type has its own name and falls
            // through to 8 rather than matching Enum.
            var typeName = storageColumnType.DataType.FullName;

            if (string.IsNullOrEmpty(typeName.Trim()))
            {
                return 8;
            }

            if (typeName == typeof (System.Enum).FullName)
            {
                // 4 byte integer
                return 4;
            }
            if (typeName == typeof (bool).FullName)
            {
                // No data bytes
                return 0;
            }
            if (typeName == typeof (byte).FullName || typeName == typeof (sbyte).FullName)
            {
                // 1 byte number
                return 1;
            }
            if (typeName == typeof (System.DateTime).FullName)
            {
                // yyyy-mm-dd hh:mm:ss.sss (27 characters)
                return 27;
            }
            if (typeName == typeof (double).FullName || typeName == typeof (float).FullName)
            {
                // 8 bytes
                return 8;
            }
            if (typeName == typeof (int).FullName || typeName == typeof (uint).FullName)
            {
                // 4 byte number
                return 4;
            }
            if (typeName == typeof (short).FullName || typeName == typeof (ushort).FullName)
            {
                // 2 byte number
                return 2;
            }
            // Strings are given a fixed minimum size; text beyond this comes in through the
            // additionalTextLength argument.
            if (typeName == typeof (string).FullName)
            {
                // A guid at a minimum
                return 25;
            }
            // Assume an unknown type is 8 bytes
            return 8;
        }
    }
}
