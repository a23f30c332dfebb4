using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Boundary
{
    /// <summary>
    /// A ComparerBase class for implement IComparer of <T>
    /// </summary>
    /// <typeparam name="T"> specify type of IComparer</typeparam>
    public abstract class ComparerBase<T> : IComparer<T>
    {
        #region Data variable
        // Exterior T of Comparer
        protected T m_Value;

        // Deadband of Exterior T of Comparer
        protected T m_DeadBand;

        // Caching of the preceding comparative result.
        protected bool m_PreviousResult = false;
        #endregion

        #region Public Method
        /// <summary>
        /// Compare with type.
        /// </summary>
        /// <param name="value">Query value of Comparer and Exterior T</param>
        /// <param name="type">Comparison type</param>
        /// <returns>The hypothesis of their relation which is specified by the argument type</returns>
        public abstract bool Compare(T value, ComparerTypes type);

        /// <summary>
        /// Return the value of Exterior T being compared against.
        /// </summary>
        public object Value
        {
            get
            {
                return this.m_Value;
            }
        }
        #endregion
    }
}
