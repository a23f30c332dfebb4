using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    // Enum that specifies the direction of an index (asc or desc)
  public enum IndexDirection
  {
      /// <summary>
      /// Zero is the default, so an unset direction reads as None.
      /// </summary>
      None = 0,
      Asc,
      Desc
  };
}
