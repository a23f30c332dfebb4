/*
 * Exception for file provisioning failures, passing message and inner exception through to
 * Exception.
 */
using System;

namespace Transfer
{
  public sealed class FileProvisioningException : Exception
  {
    public FileProvisioningException() { }

    public FileProvisioningException(string message) : base(message) { }

    public FileProvisioningException(string message, Exception innerException) : base(message,innerException) { }
  }
}
