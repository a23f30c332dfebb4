using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Common.Boundary
{
    /// <summary>
    /// Provides methods to create various IComparer instances.
    /// </summary>
    public class ComparerFactory
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the Peldevio.ApplicationFramework.Common.Boundary.ComparerFactory class.
        /// </summary>
        private ComparerFactory()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Create IComparer instance with the specified value and deadband.
        /// </summary>
        /// <typeparam name="T">Type of the value and deadband arguments.</typeparam>
        /// <param name="value">Value being compared.</param>
        /// <param name="deadband">Value that specify a range being around Value argument.</param>
        /// <returns>IComparer instance with specified value and deadband.</returns>
        public static IComparer<T> CreateComparer<T>(T value, T deadband)
        {
            // Create comparer for the value type
            if (typeof(T) == typeof(int))
            {
                return new IntComparer(Convert.ToInt32(value), Convert.ToInt32(deadband)) as IComparer<T>;
            }
            else if (typeof(T) == typeof(double))
            {
                return new DoubleComparer(Convert.ToDouble(value), Convert.ToDouble(deadband)) as IComparer<T>;
            }
            else if (typeof(T) == typeof(decimal))
            {
                return new DecimalComparer(Convert.ToDecimal(value), Convert.ToDecimal(deadband)) as IComparer<T>;
            }

            throw new ArgumentException("One of the parameter type is wrong.", "value, deadband");
        }
        #endregion
    }
}
