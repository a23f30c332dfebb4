/*
 * Sealed exception that adds nothing to Exception. Both constructors forward the message, and
 * optionally an inner exception, to the base.
 */
using System;

namespace Core.Component.Api.Instantiation
{
    #region Using Statements

    #endregion

    public sealed class ControlledRequestForShutdownException : Exception
    {
        public ControlledRequestForShutdownException(string message, Exception innerException)
            : base(message, innerException) {}

        public ControlledRequestForShutdownException(string message)
            : base(message) {}
    }
}
