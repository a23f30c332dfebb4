/*
 * Base for typed property validators: the interface call is passed on to a protected virtual
 * IsValid that subclasses override.
 */
using System.Collections.Generic;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public abstract class PropertyValidator<T> : IPropertyValidator<T>
        where T : class
    {
        #region IPropertyValidator Implementation

        bool IPropertyValidator<T>.IsValid(T sender, string propertyName, object propertyValue, IList<T> items)
        {
            return IsValid(sender, propertyName, propertyValue, items);
        }

        /// <summary>
        /// A subclass that does not override this rejects every value, because the base returns
        /// false whatever the arguments.
        /// </summary>
        protected virtual bool IsValid(T sender, string propertyName, object propertyValue, IList<T> items) { return false; }
        #endregion
    }
}
