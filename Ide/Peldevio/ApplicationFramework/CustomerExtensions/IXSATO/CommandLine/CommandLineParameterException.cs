/*
 * An exception that carries only a message, which its single constructor passes to Exception.
 */
using System;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.CommandLine
{
  internal class CommandLineParameterException : Exception
  {
    internal CommandLineParameterException(string message)
      : base(message)
    { }
  }
}
