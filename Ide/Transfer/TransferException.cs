/*
 * Exception for transfer failures, passing message and inner exception through to Exception.
 */
using System;

namespace Transfer
{
  public sealed class TransferException : Exception
  {
    public TransferException() { }

    public TransferException(string message) : base(message) { }

    public TransferException(string message, Exception innerException) : base(message, innerException) { }
  }
}
