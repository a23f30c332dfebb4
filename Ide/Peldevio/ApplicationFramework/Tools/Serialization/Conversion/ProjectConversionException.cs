/*
 * Plain exception type marked Serializable, adding nothing to Exception beyond the three standard
 * constructors.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion
{
  [Serializable]
  internal class ProjectConversionException : Exception
  {
    public ProjectConversionException()
    {
    }

    public ProjectConversionException(string message)
      : base(message)
    {
    }

    public ProjectConversionException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
