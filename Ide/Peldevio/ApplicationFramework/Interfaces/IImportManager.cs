/*
 * Supplies the type-specific parts of an import: the item type, object creation, the imported
 * items, name checking and correction, item validation with an error text, a key built from a
 * property dictionary, and a string array for an item.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IImportManager
    {
        Type Type { get; set; }
        object CreateObject(Type type);
        IList ImportedItems { get; set; }
        string GetValidName(string name);
        bool IsNameValid(string name);
        bool IsItemValid(object item, out string errorDescription);  

        string GetKeyFromProperties(Dictionary<string, string> properties);
        string[] GetProperties(object propertyItem);
    }
}
