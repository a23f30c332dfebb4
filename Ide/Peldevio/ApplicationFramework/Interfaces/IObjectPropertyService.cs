using System;
using System.Collections.Generic;
using System.ComponentModel;

// ReSharper disable InconsistentNaming
namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The IObjectPropertyService provides access to all metadata of the properties of all objects that are inside an Peldevio-Project.
    /// </summary>
    public interface IObjectPropertyService
    {
        /// <summary>
        /// Dictionary providing all Internnames with translated DisplayNames.
        /// </summary>
        Dictionary<string, string> DisplayNames { get; }

        /// <summary>
        /// Gets a bool indicating if a property is blacklisted and should not be shown in the PropertyGrid.
        /// </summary>
        /// <param name="type">The type of the requested property.</param>
        /// <param name="propertyDescriptor">The requested property.</param>
        /// <returns>True if the property is blacklisted and should not be shown, otherwise false.</returns>
        /// <remarks>Default is not to show anything.</remarks>
        bool IsBlacklisted(Type type, PropertyDescriptor propertyDescriptor);

        /// <summary>
        /// Gets a bool indicating if a property is blacklisted and should not be shown in the PropertyGrid.
        /// </summary>
        /// <param name="targetObject">The target object.</param>
        /// <param name="propertyName">The requested property.</param>
        /// <returns>True if the property is blacklisted and should not be shown, otherwise false.</returns>
        bool IsBlacklisted(object targetObject, string propertyName);

        /// <summary>
        /// Gets the DisplayNameFromName of a requested property.
        /// </summary>
        /// <param name="type">The type of the requested parameter.</param>
        /// <param name="propertyDescriptor">The requested Property.</param>
        /// <returns>The DisplayName of the property.</returns>
        /// <remarks>The method does not automatically translate anything, so the method will return the same string if you call it with GetDisplayName.</remarks>
        string GetDisplayNameFromName(Type type, PropertyDescriptor propertyDescriptor);

        /// <summary>
        /// Gets the DisplayName of a requested property.
        /// </summary>
        /// <param name="type">The type of the requested parameter.</param>
        /// <param name="propertyDescriptor">The requested Property.</param>
        /// <returns>The DisplayName of the property.</returns>
        string GetDisplayName(Type type, PropertyDescriptor propertyDescriptor);

        /// <summary>
        /// Gets the DisplayName of a requested property.
        /// </summary>
        /// <param name="targetObject">The target object.</param>
        /// <param name="propertyName">The requested property.</param>
        /// <returns>The DisplayName of the property.</returns>
        string GetDisplayName(object targetObject, string propertyName);

        /// <summary>
        /// Gets the name of the category "Categorized" attribute of the PropertyDescriptor. 
        /// </summary>
        /// <param name="type">The type of the target object.</param>
        /// <param name="propertyDescriptor">The target PropertyDescriptor.</param>
        /// <returns>The name of the specified category, using <see cref="Categories"/> or "Misc" if none has been specified.</returns>
        string GetCategory(Type type, PropertyDescriptor propertyDescriptor);

        /// <summary>
        /// Gets the name of the category "Categorized" attribute of the PropertyDescriptor. 
        /// </summary>
        /// <param name="targetObject">The target object.</param>
        /// <param name="propertyName">The target property.</param>
        /// <returns>The name of the specified category, using <see cref="Categories"/> or "Misc" if none has been specified.</returns>
        string GetCategory(object targetObject, string propertyName);

        /// <summary>
        /// Gets the order of a property
        /// </summary>
        /// <param name="type">The type of the target object.</param>
        /// <param name="propertyDescriptor">The target PropertyDescriptor.</param>
        /// <returns>The order of the property if its attribute has been specified, otherwise null.</returns>
        int? GetPropertyOrder(Type type, PropertyDescriptor propertyDescriptor);

        /// <summary>
        /// Gets a bool indicating of a property is bindable.
        /// </summary>
        /// <param name="type">The type of the target object.</param>
        /// <param name="propertyDescriptor">The target PropertyDescriptor.</param>
        /// <returns>True if the property is bindable, otherwise false.</returns>
        bool IsBindable(Type type, PropertyDescriptor propertyDescriptor);

        /// <summary>
        /// Gets a bool indicating of a property is bindable.
        /// </summary>
        /// <param name="targetObject">The target object.</param>
        /// <param name="propertyName">The target property.</param>
        /// <returns>True if the property is bindable, otherwise false.</returns>
        bool IsBindable(object targetObject, string propertyName);

        /// <summary>
        /// Returns true when a binding to this property should be one-way only.
        /// </summary>
        bool ShouldBeOneWayBinding(object targetObject, string propertyName);

        /// <summary>
        /// returns if a property supports dynamics
        /// </summary>
        /// <param name="targetObject">target object</param>
        /// <param name="propertyName">property name</param>
        /// <returns>true if dynamics are supported</returns>
        bool SupportsDynamics(object targetObject, string propertyName);

        /// <summary>
        /// Clears the PropertyGridMetadataCache forcing it to reload all Metadata the next use.
        /// This should rarly be used! The cache holds all translations, so when the displayName of a Property changes it could have to be cleared
        /// </summary>
        void ClearPropertyGridMetadataCache();
        /// <summary>
        /// Raised when the PropertyGridMetadataCache has been cleared.
        /// </summary>
        event EventHandler PropertyGridMetadataCacheCleared;
    }
}
