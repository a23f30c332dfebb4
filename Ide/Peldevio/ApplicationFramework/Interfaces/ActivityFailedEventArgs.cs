using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Tells the subscribers why opening or exporting a project failed.
    /// </summary>
    public class ActivityFailedEventArgs : EventArgs
    {
        public ActivityFailedEventArgs(ErrorCodes errorCode, string fileName, string message, Exception exception)
        {
            ErrorCode = errorCode;
            FileName = fileName;
            Message = message;
            Exception = exception;
        }

        public ErrorCodes ErrorCode { get; }

        public string FileName { get; }

        public string Message { get; }

        public Exception Exception { get; }
    }
}
