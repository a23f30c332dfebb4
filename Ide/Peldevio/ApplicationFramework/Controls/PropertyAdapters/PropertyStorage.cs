using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters
{
    /// <summary>
    /// Encapsulates storage of properties
    /// </summary>
    public class PropertyStorage : IPropertyStorage
    {
        /// <summary>
        /// Dictionary of property name and value
        /// </summary>
        readonly Dictionary<string, object> dictioanry;

        /// <summary>
        /// Initializes a new instance of the PropertyStorage class.
        /// </summary>
        public PropertyStorage()
        {
            this.dictioanry = new Dictionary<string, object>();
        }

        /// <summary>
        /// Store the specified property in this object. If one with the specified name already exists, it is not overwritten.
        /// </summary>
        /// <param name="propertyName">
        /// The name of the property to store.
        /// </param>
        /// <param name="property">
        /// The property to store.
        /// </param>
        protected void Store(string propertyName, object property)
        {
            // The first stored value for a name is kept; later calls with the same name are
            // ignored, and ClearAll is the only way to replace it. A null name throws from the
            // dictionary.
            if (dictioanry.ContainsKey(propertyName))
            {
                return;
            }

            dictioanry.Add(propertyName, property);
        }

        /// <summary>
        /// Removes all the properties stored.
        /// </summary>
        protected void ClearAll()
        {
            dictioanry.Clear();
        }

        #region IPropertyStorage Members

        /// <summary>
        /// Store the specified property in this object. If one with the specified name already exists, it is not overwritten.
        /// </summary>
        /// <param name="propertyName">
        /// The name of the property to store.
        /// </param>
        /// <param name="property">
        /// The property to store.
        /// </param>
        void IPropertyStorage.Store(string propertyName, object property)
        {
            this.Store(propertyName, property);
        }

        /// <summary>
        /// Gets all the properties present in this object.
        /// </summary>
        /// <returns>
        /// A System.Collections.Generic.Dictionary{String,Object} object containing
        /// the property names and value pairs.
        /// </returns>
        Dictionary<string, object> IPropertyStorage.GetProperties()
        {
            // Hands back the live dictionary rather than a copy, so changes made by the caller
            // show up in this store.
            return this.dictioanry;
        }

        /// <summary>
        /// Clears all the stored properties.
        /// </summary>
        void IPropertyStorage.ClearAll()
        {
            this.ClearAll();
        }
        #endregion
    }
}
