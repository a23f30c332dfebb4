/*
 * Stores named property values, returns them as a dictionary, and clears them all.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IPropertyStorage
    {
        void Store(string propertyName, object property);
        Dictionary<string, object> GetProperties();
        void ClearAll();
    }
}
