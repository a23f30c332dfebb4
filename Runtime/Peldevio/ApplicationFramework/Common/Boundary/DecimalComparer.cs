using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Boundary
{
    /// <summary>
    /// Compare the decimal parameter to IComparer.
    /// </summary>
    public class DecimalComparer : ComparerBase<decimal>
    {
        #region Constructors
        public DecimalComparer(decimal value, decimal deadband)
        {
            this.m_Value = value;
            this.m_DeadBand = deadband;
            this.m_PreviousResult = false;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Compare the decimal parameter.
        /// </summary>
        /// <param name="value">Value that is compared about with type and m_Value.</param>
        /// <param name="type">Comparer type.</param>
        /// <returns>The hypothesis of their relation which is specified by the argument type</returns>
        public override bool Compare(decimal value, ComparerTypes type)
        {
            bool isDecision = false;

            decimal upperBound = this.m_Value;

            decimal lowerBound = this.m_Value;

            // The deadband only widens equality after a preceding match.
            if (this.m_PreviousResult)
            {
                // Decision a.
                if (this.m_DeadBand != decimal.Zero)
                {
                    upperBound = this.m_Value + this.m_DeadBand;
                    lowerBound = this.m_Value - this.m_DeadBand;
                }
            }
            // Decision b.
            switch (type)
            {
                case ComparerTypes.EqualTo:
                    isDecision = (value >= lowerBound && value <= upperBound);
                    break;

                case ComparerTypes.LessThan:
                    isDecision = value < this.m_Value;
                    break;

                case ComparerTypes.GreaterThan:
                    isDecision = value > this.m_Value;
                    break;

                case ComparerTypes.NotEqualTo:
                    isDecision = value != this.m_Value;
                    break;

                case ComparerTypes.EqualToLessThan:
                    isDecision = value <= this.m_Value;
                    break;

                case ComparerTypes.EqualToGreaterThan:
                    isDecision = value >= this.m_Value;
                    break;
            }

            // Store a value of isDecision
            m_PreviousResult = isDecision;

            // Return b.
            return isDecision;
        }
        #endregion
    }
}
