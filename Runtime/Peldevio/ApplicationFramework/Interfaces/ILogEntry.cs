/*
 * Storable log record with an id, a timestamp and its list of logged values.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface ILogEntry : IStorableItem
  {
    long Id { get; set; }

    DateTime Time { get; set; }

    IList<ILogValue> LogData { get; set; }
  }
}
