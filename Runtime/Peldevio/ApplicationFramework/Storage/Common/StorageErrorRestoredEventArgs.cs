/*
 * Event data that carries only the StorageErrorType, with no message or request action.
 */
using System;

namespace Peldevio.ApplicationFramework.Storage.Common
{
    public sealed class StorageErrorRestoredEventArgs : EventArgs
    {
        #region Properties

        public StorageErrorType ErrorType { get; set; }

        #endregion
    }
}
