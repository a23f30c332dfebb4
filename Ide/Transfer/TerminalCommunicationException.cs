/*
 * Exception for failed terminal communication; its constructors pass message and inner exception
 * to Exception.
 */
using System;

namespace Transfer
{
  public sealed class TerminalCommunicationException : Exception
  {
    public TerminalCommunicationException() { }

    public TerminalCommunicationException(string message) : base(message) { }

    public TerminalCommunicationException(string message, Exception innerException) : base(message, innerException) { }
  }
}
