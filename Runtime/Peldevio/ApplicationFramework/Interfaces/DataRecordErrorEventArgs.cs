/*
 * Error event data that adds the failing data record to the exception passed to the base class. It
 * also adds an Action that handlers can change to choose how the error is handled.
 */
using System.Data;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public class DataRecordErrorEventArgs : ErrorEventArgs
    {
        public DataRecordErrorEventArgs(System.Exception exception, IDataRecord dataRecord) : base(exception)
        {
            DataRecord = dataRecord;

            // The default action is to throw
            Action = ErrorAction.Throw;
        }

        public ErrorAction Action { get; set; }

        public IDataRecord DataRecord { get; private set; }
    }
}
