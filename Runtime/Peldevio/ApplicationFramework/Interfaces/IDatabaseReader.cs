using System.Data;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides functions to iterate through the rows and to extract the column values of an enumerable result set.
    /// </summary>
    public interface IDatabaseReader : IDataReader
    {
        /// <summary>
        /// Number of rows in IDatabaseReader
        /// </summary>
        int RowCount { get; }
        /// <summary>
        /// Extra cursor moves beyond forward-only Read; each one returns false when there is no row
        /// at the target.
        /// </summary>
        bool ReadAbsolute(int position);
        bool ReadFirst();
        bool ReadLast();
        bool ReadPrevious();
        /// <summary>
        /// offset is counted from the current row and can be negative.
        /// </summary>
        bool ReadRelative(int offset);
        bool HasRows { get; }
    }
}
