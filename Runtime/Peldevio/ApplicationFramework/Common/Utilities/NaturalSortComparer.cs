using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
  /// <summary>
  /// Compares strings the way people read them: runs of digits by their number ("Alarm2" before
  /// "Alarm10"), the rest by character, ignoring case.
  /// </summary>
  public class NaturalSortComparer : IComparer<string>
  {
    public int Compare(string x, string y)
    {
      if (x == null || y == null)
      {
        return x == null ? (y == null ? 0 : -1) : 1;
      }

      int i = 0, j = 0;
      while (i < x.Length && j < y.Length)
      {
        if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
        {
          int startX = i, startY = j;
          while (i < x.Length && char.IsDigit(x[i])) i++;
          while (j < y.Length && char.IsDigit(y[j])) j++;
          string numberX = x.Substring(startX, i - startX).TrimStart('0');
          string numberY = y.Substring(startY, j - startY).TrimStart('0');
          int result = numberX.Length != numberY.Length
            ? numberX.Length.CompareTo(numberY.Length)
            : string.CompareOrdinal(numberX, numberY);
          if (result != 0)
          {
            return result;
          }
        }
        else
        {
          int result = char.ToUpperInvariant(x[i]).CompareTo(char.ToUpperInvariant(y[j]));
          if (result != 0)
          {
            return result;
          }
          i++;
          j++;
        }
      }

      return (x.Length - i).CompareTo(y.Length - j);
    }
  }
}
