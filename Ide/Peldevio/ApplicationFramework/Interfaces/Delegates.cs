/*
 * Delegate types for clearing an imported object's property values and for building full or short
 * names from a dictionary passed by reference.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public delegate void ClearPropertyValuesDelegate(IEnumerable<PropertyDescriptor> propertyDescriptors, object importedObject);

    public delegate string GetFullNameDelegate(ref Dictionary<string, string> propertiesDictionary);

    public delegate string GetShortNameDelegate(ref Dictionary<string, string> propertiesDictionary);
}
