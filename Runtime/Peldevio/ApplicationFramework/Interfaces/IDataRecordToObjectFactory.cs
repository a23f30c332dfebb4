using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Peldevio.ApplicationFramework.Interfaces
{
    // DataRecordErrorEventArgs stood here a second time; the fuller copy in DataRecordErrorEventArgs.cs is built.

    /// <summary>
    /// Creates objects from an <see cref="IDataRecord"/> or a reader (<see cref="IDataReader"/>) 
    /// </summary>
    /// <typeparam name="T">The type of object to create.</typeparam>
    public interface IDataRecordToObjectFactory<T>
    {
        /// <summary>
        /// Creates an object from record.
        /// </summary>
        /// <param name="record">The <see cref="IDataRecord"/>.</param>
        /// <returns>The object or null.</returns>
        T CreateFromRecord(IDataRecord record);

        /// <summary>
        /// Creates objects from reader.
        /// </summary>
        /// <param name="reader">The <see cref="IDataReader"/>.</param>
        IList<T> CreateFromReader(IDataReader reader);

        /// <summary>
        /// Groups the log rows by log item; ticksPerPixel sets how finely samples are spaced for
        /// drawing at the current zoom.
        /// </summary>
        Dictionary<ILogItem, List<ILogData>> CreateDictionaryFromReader(IDataReader reader, long ticksPerPixel);
        /// <summary>
        /// Same grouping as the other overload, but starting from the given time.
        /// </summary>
        Dictionary<ILogItem, List<ILogData>> CreateDictionaryFromReader(IDataReader reader, DateTime from, long ticksPerPixel);
        /// <summary>
        /// Raised for each record that fails to convert, so a single bad row can be reported
        /// separately.
        /// </summary>
        event EventHandler<DataRecordErrorEventArgs> RecordError;
    }
}
