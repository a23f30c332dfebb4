using System;
using Peldevio.ApplicationFramework.Common.Boundary;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Boundary
{
  /// <summary>
  /// This class has methods that compare data based on different comparer types.
  /// </summary>
  public class DoubleComparer : ComparerBase<double>
  {
    public DoubleComparer(double value, double deadband)
    {
      m_Value = value;
      m_DeadBand = deadband;

      m_PreviousResult = false;
    }

    /// <summary>
    /// This method compares values based on comparer types (like less than equal to, greater than equal to etc.). 
    /// This method uses value passed to its constructor to check the comparison.
    /// </summary>
    /// <param name="value">Value whose condition need to be verified.</param>
    /// <param name="type">Type of condition that is required to be verified.</param>
    /// <returns>True if the condition is true and false if it is not.</returns>
    public override bool Compare(double value, ComparerTypes type)
    {
      bool result;

      double lowerLimit = m_Value;
      double upperLimit = m_Value;

      var val = value;

      if ((m_PreviousResult == true) && (m_DeadBand != 0))
      {
        upperLimit = m_Value + m_DeadBand;
        lowerLimit = m_Value - m_DeadBand;
      }

      switch (type)
      {
        case ComparerTypes.EqualTo:
          result = val >= lowerLimit && val <= upperLimit;
          break;
        case ComparerTypes.LessThan:
          result = val < m_Value;
          break;
        case ComparerTypes.GreaterThan:
          result = val > m_Value;
          break;
        case ComparerTypes.NotEqualTo:
          result = (val == m_Value) ? false: true;
          break;
        case ComparerTypes.EqualToLessThan:
          result = val <= m_Value;
          break;
        case ComparerTypes.EqualToGreaterThan:
          result = val >= m_Value;
          break;
        default:
          result = false;
          break;
      }

      m_PreviousResult = result;

      return result;
    }
  }
}
