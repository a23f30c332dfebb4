/*
 * Event data for a storage error, giving its kind, a message and the request action it concerns.
 */
using System;

namespace Peldevio.ApplicationFramework.Storage.Common
{
    public sealed class StorageErrorEventArgs : EventArgs
    {
        #region Properties

        public StorageErrorType ErrorType { get; set; }

        public String ErrorMessage { get; set; }

        public StorageRequestAction RequestAction { get; set; }

        #endregion
    }
}
