namespace Peldevio.ApplicationFramework.Controls.Script
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using Peldevio.ApplicationFramework.Common;

    /// <summary>
    /// Class for adding services to the LightSite used for IPropertyProviderAdapter
    /// </summary>
    public class ScriptSite : LightSite, IDictionaryService
    {
        /// <summary>
        /// Created lazily on first access through DictionaryServiceTable. It is per site, so values
        /// stored for one component are not shared with others.
        /// </summary>
        private Hashtable dictionaryServiceTable;


        /// <summary>
        /// Initializes a new instance of the ScriptSite class.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="container">The container.</param>
        public ScriptSite(IComponent component, IContainer container)
           : base(component, container)
        {
        }

        /// <summary>
        /// Gets the DictionaryTable
        /// </summary>
        private Hashtable DictionaryServiceTable
        {
            get
            {
                if (this.dictionaryServiceTable == null)
                {
                    this.dictionaryServiceTable = new Hashtable();
                }

                return this.dictionaryServiceTable;
            }
        }

        /// <summary>
        /// Gets the service object of the specified type.
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        /// <returns>A service object of type <paramref name="serviceType"/>, or a null reference 
        /// (Nothing in Visual Basic) if there is no service object of type <paramref name="serviceType"/>.</returns>
        protected override object GetService(Type serviceType)
        {
            // The site itself serves IDictionaryService. Every other service type is resolved by
            // LightSite.
            if (serviceType == typeof(IDictionaryService))
            {
                return this;
            }

            return base.GetService(serviceType);
        }

        /// <summary>
        /// Gets the key of an entry in the dictionary.
        /// </summary>
        /// <param name="value">The dictionary entry to retrieve the key for.</param>
        /// <returns>The key for value, 
        /// if value exists in the dictionary; otherwise, a null reference.</returns>
        protected virtual object GetKey(object value)
        {
            // This is a linear scan using object.Equals. If several keys hold equal values, the
            // one returned depends on Hashtable enumeration order and is not stable.
            foreach (DictionaryEntry entry in this.DictionaryServiceTable)
            {
                 if (object.Equals(entry.Value, value))
                 {
                     return entry.Key;
                 }
            }
            return null;
        }

        /// <summary>
        /// Gets the value assoicated with a key.
        /// </summary>
        /// <param name="key">The key to find the value for.</param>
        /// <returns>The value of the entry in the dictionary with the specified key,
        /// if key exists in the dictionary; otherwise, a null reference.</returns>
        protected virtual object GetValue(object key)
        {
            // The property never returns null, so this check always passes. An absent key yields
            // null from the Hashtable indexer, and a null key throws ArgumentNullException.
            if (this.DictionaryServiceTable != null)
            {
                return this.DictionaryServiceTable[key];
            }

            return null;
        }

        /// <summary>
        /// Sets the key and value pair into the dictionary.
        /// </summary>
        /// <param name="key">The key to assocaite the value with.</param>
        /// <param name="value">The value being placed into the dictionary.</param>
        protected virtual void SetValue(object key, object value)
        {
            // Null means "remove", so the table never holds null values. This also makes a missing
            // key and a key set to null indistinguishable through GetValue.
            if (value == null)
            {
                this.DictionaryServiceTable.Remove(key);
                return;
            }

            this.DictionaryServiceTable[key] = value;
        }

        /// <summary>
        /// Gets the key of an entry in the dictionary.
        /// </summary>
        /// <param name="value">The dictionary entry to retrieve the key for.</param>
        /// <returns>The key for value, 
        /// if value exists in the dictionary; otherwise, a null reference.</returns>
        object IDictionaryService.GetKey(object value)
        {
            return this.GetKey(value);
        }

        /// <summary>
        /// Gets the value assoicated with a key.
        /// </summary>
        /// <param name="key">The key to find the value for.</param>
        /// <returns>The value of the entry in the dictionary with the specified key,
        /// if key exists in the dictionary; otherwise, a null reference.</returns>
        object IDictionaryService.GetValue(object key)
        {
            return this.GetValue(key);
        }

        /// <summary>
        /// Sets the key and value pair into the dictionary.
        /// </summary>
        /// <param name="key">The key to assocaite the value with.</param>
        /// <param name="value">The value being placed into the dictionary.</param>
        void IDictionaryService.SetValue(object key, object value)
        {
            this.SetValue(key, value);
        }

    }
}
