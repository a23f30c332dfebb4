/*
 * Validates one property value of a reference-type item against the other items in its list.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IPropertyValidator<T> where T : class
    {
        bool IsValid(T sender, string propertyName, object propertyValue, IList<T> items);
    }
}
