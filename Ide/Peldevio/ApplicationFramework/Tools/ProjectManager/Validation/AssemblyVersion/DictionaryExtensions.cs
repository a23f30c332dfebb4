using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion
{
    /// <summary>
    /// The get-or-add that AssemblyUtility's cache uses.
    /// </summary>
    internal static class DictionaryExtensions
    {
        /// <summary>
        /// Returns the value stored under key; when there is none, creates it with valueFactory, stores and returns it.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> valueFactory)
        {
            TValue value;
            if (!dictionary.TryGetValue(key, out value))
            {
                value = valueFactory(key);
                dictionary.Add(key, value);
            }

            return value;
        }
    }
}
