using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;


namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Picks which child components GetSubItems returns.
    /// </summary>
    public delegate bool SubItemMatcher(IComponent component);

    /// <summary>
    /// Registry of named runtime objects that can be looked up by name or by type.
    /// </summary>
    public interface IGlobalReferenceService
    {
        object[] Objects
        {
            get;
        }

        object[] RootObjects
        {
            get;
        }

        /// <summary>
        /// Determines whether an object is currently registered by the <see cref="IGlobalReferenceService"/>.
        /// </summary>
        /// <param name="name">The name of the object.</param>
        /// <returns><b>true</b> if the object exists, otherwise <b>false</b></returns>
        /// <remarks>This method should only be used at runtime. For initial lookups, we recommend that you use the <see cref="GetObject"/> method and store the instance using the <see cref="IGlobalReferenceService.GetFirstObject"/> method.</remarks>
        bool ObjectExists(string name);

        /// <summary>
        /// Gets an object based on the name.
        /// </summary>
        /// <param name="name">The name of the object.</param>
        /// <returns>An object or null if the object doesn't exists.</returns>
        object GetObject(string name);

        /// <summary>
        /// useDisplayName matches on display names instead of internal names.
        /// </summary>
        object GetObject(string name, bool useDisplayName);

        object GetFirstObject(Type type);

        /// <summary>
        /// includeSubItems also searches child components, not just the registered objects.
        /// </summary>
        object[] GetObjects(Type type, bool includeSubItems);

        /// <summary>
        /// Get all objects from the specified source that exist in the database of this IGlobalReferenceService 
        /// that are of the specified type.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="type">The type.</param>
        /// <returns>An array of objects or an empty array if no object is found.</returns>
        object[] GetObjects(object source, Type type, bool includeSubItems);

        T[] GetObjects<T>(bool includeSubItems);

        T[] GetObjects<T>(object source, bool includeSubItems);

        /// <summary>
        /// Returns the children of component for which matcher returns true.
        /// </summary>
        ICollection GetSubItems(IComponent component, SubItemMatcher matcher);

        /// <summary>
        /// Builds the full qualified name of a root object.
        /// </summary>
        string GetFullName(object rootObject);

        /// <summary>
        /// Gets the name stored in the database given an <see cref="object"/>.
        /// </summary>
        /// <param name="obj">The object whose name to return.</param>
        /// <returns>The name.</returns>
        string GetName(Object obj);
    }
}
