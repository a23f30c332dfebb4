/*
 * Compares two items of T by the value of one property, so a list can be sorted on it in either
 * direction. The constructor also looks up a reflection PropertyInfo by the descriptor's name, and
 * GetPropertyValue prefers it over the descriptor. CompareThenBy ranks the values: nulls come
 * first, then IComparable values, then equal values, then invariant string text, with hash codes
 * breaking ties. Compare returns that result for Ascending and negates it for any other direction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Common.Collections
{
  #region PropertyComparer<T> Class

  public class PropertyComparer<T> : IComparer<T>
  {
    #region Constructors

    public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
    {
      _property = property;
      _direction = direction;
      // GetProperty returns null when T has no public property with this name, and the descriptor
      // is then used to read values.
      _pi = typeof (T).GetProperty(_property.Name);
    }

    #endregion

    #region ThenBy Comparer
    
    private int CompareThenBy(T xWord, T yWord)
    {
      object xValue = GetPropertyValue(xWord);
      object yValue = GetPropertyValue(yWord);

      int result;
      if (xValue == null || yValue == null)
        return xValue == null && yValue == null ? 0 : xValue == null ? -1 : 1;
      else if (xValue is IComparable)
        result = ((IComparable) xValue).CompareTo(yValue);
      else if (xValue.Equals(yValue))
        result = 0;
      else
        result = String.Compare(xValue.ToString(), yValue.ToString(), StringComparison.InvariantCulture);

      // Equal values are ordered by the items' hash codes, so hashes 3 and 7 give -1.
      return result == 0 ? xWord.GetHashCode().CompareTo(yWord.GetHashCode()) : result;
    }
    
    #endregion

    #region OrderBy Comparer

    private int CompareOrderBy(T xWord, T yWord)
    {
      // Negating the whole result also moves nulls last and reverses the hash-code tie-break.
      return CompareThenBy(xWord, yWord) * -1;
    }

    #endregion

    #region Utility Methods

    private object GetPropertyValue(T value)
    {
      if (_pi != null)
        return _pi.GetValue(value, null);

      return _property.GetValue(value);
    }

    #endregion 

    #region Implementation of IComparer<T>

    public int Compare(T xWord, T yWord)
    {
      if (_direction == ListSortDirection.Ascending)
        return CompareThenBy(xWord, yWord);

      return CompareOrderBy(xWord, yWord);
    }

    #endregion

    #region Equality Methods

    public bool Equals(T xWord, T yWord)
    {
      return xWord.Equals(yWord);
    }

    public int GetHashCode(T obj)
    {
      return obj.GetHashCode();
    }

    #endregion

    #region Fields

    private readonly PropertyDescriptor _property;
    private readonly ListSortDirection _direction;
    private readonly PropertyInfo _pi;

    #endregion

  }
  #endregion
}
