/*
 * Keeps IDictionaryService key/value pairs in one Hashtable, looking values up by key through the
 * indexer and keys up by value through a scan of the entries.
 */
using System.Collections;
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Common.Test
{
    /// <summary>
    /// Test dictionary service that stores a set of key-value
    /// pairs.
    /// </summary>
    public class TestDictionaryService : IDictionaryService
    {
        readonly Hashtable _dictionary = new Hashtable();

        object IDictionaryService.GetValue(object key)
        {
            // A missing key yields null, the same as a key stored with a null value.
            return _dictionary?[key];
        }

        void IDictionaryService.SetValue(object key, object value)
        {
            if (_dictionary != null)
            {
                _dictionary[key] = value;
            }
        }

        object IDictionaryService.GetKey(object value)
        {
            if (_dictionary != null)
            {
                // Linear scan; if several keys share the value, whichever entry the Hashtable
                // enumerates first is returned.
                foreach (DictionaryEntry entry in _dictionary)
                {
                    if (Equals(entry.Value, value))
                    {
                        return entry.Key;
                    }
                }
            }
            return null;
        }
    }
}
