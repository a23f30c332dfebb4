/*
 * One logged value paired with its read-only log time.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface ILogData
  {
    DateTime LogTime { get; }

    object LogValue { get; }
  }
}
