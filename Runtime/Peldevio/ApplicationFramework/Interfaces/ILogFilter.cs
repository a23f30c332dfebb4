/*
 * Decides for each log time whether to use the data, signals when to stop reading, and bounds the
 * read by date range and value count.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface ILogFilter
  {
    bool UseData(ref DateTime logTime);
    bool StopRead { get; }
    void UpdateWithLastValueRead(object value);

    DateTime From { get; }
    DateTime To { get; }
    int MaxNumberOfValues { get; set; }
  }
}
