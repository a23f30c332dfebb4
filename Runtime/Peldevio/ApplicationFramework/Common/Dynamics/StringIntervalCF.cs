/*
 * A string-valued interval that displays as its value text and makes a shallow copy of itself
 * through ICloneable, with Clone overridable by subclasses.
 */
using System;
using Peldevio.ApplicationFramework.Common.Dynamics;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    public class StringIntervalCF : IntervalCF<string>, ICloneable
    {
        public override string ToString()
        {
            return Value;
        }

        protected virtual object Clone()
        {
            return this.MemberwiseClone();
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
