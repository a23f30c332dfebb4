using System;

namespace Peldevio.ApplicationFramework.Tools.UndoManager
{
    /// <summary>
    /// Thrown by an undo unit that cannot undo or redo; the undo engine logs it and stops.
    /// </summary>
    public class UndoOperationNotSupportedException : Exception
    {
        public UndoOperationNotSupportedException()
        {
        }

        public UndoOperationNotSupportedException(string message) : base(message)
        {
        }
    }
}
