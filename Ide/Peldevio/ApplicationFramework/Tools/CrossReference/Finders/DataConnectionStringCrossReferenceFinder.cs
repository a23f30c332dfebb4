/*
 * Finds references held in properties marked with DataConnectionNameAttribute. For each public
 * property that carries the attribute, the attribute names a second property whose value must be a
 * Type. Only when that type passes ShouldAddItemToCrossReference is the marked property's value
 * recorded, as text, under the marked property's name. Subclasses narrow which connection types
 * count by overriding that check, and AddCrossReferenceItem builds the decorated item from the
 * target's full name.
 */
using System;
using System.Reflection;
using System.Windows;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.CrossReference;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    /// <summary>
    /// Represents a cross reference finder that finds references to configuration types that are of type IGlobalDataQueryItem or
    /// IDataConnection.
    /// </summary>
    public class DataConnectionStringCrossReferenceFinder : CrossReferenceFinder
    {
        public DataConnectionStringCrossReferenceFinder(string categoryName) : base(categoryName)
        {
        }

        /// <inheritdoc/>
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            var properties = target.GetType().GetProperties();

            for (var propertyIndex = 0; propertyIndex < properties.Length; propertyIndex++)
            {
                var property = properties[propertyIndex];

                // Attributes are searched including inherited ones; when several are present, only
                // the first is used.
                var attributes = property.GetCustomAttributes(typeof(DataConnectionNameAttribute), true);

                if (attributes.Length > 0)
                {
                    FindReference(storageContainer, target, property, attributes[0] as DataConnectionNameAttribute);
                }
            }
        }

        /// <summary>
        /// Each early return leaves the container unchanged: no attribute, no type property name,
        /// no such property, or a value that is not a Type.
        /// </summary>
        private void FindReference(ICrossReferenceContainerSignature storageContainer, object target, PropertyInfo property, DataConnectionNameAttribute dataConnectionAttribute)
        {
            if (dataConnectionAttribute == null || string.IsNullOrEmpty(dataConnectionAttribute.DataConnectionTypePropertyName))
                return;

            // The type property may be non-public, unlike the marked properties, which come only
            // from the public list above.
            var connectionTypeProperty = target.GetType().GetProperty(dataConnectionAttribute.DataConnectionTypePropertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (connectionTypeProperty == null)
                return;

            var connectionType = connectionTypeProperty.GetValue(target, null) as Type;
            if (connectionType == null)
                return;

            if (!ShouldAddItemToCrossReference(connectionType))
                return;

            // The reference name is the marked property's value as text; a null value adds
            // nothing.
            var referenceValue = property.GetValue(target, null);
            if (referenceValue == null)
                return;

            AddCrossReferenceItem(storageContainer, target, property.Name, referenceValue.ToString());
        }

        /// <summary>
        /// Matches by interface full name, so the connection type must implement either the global
        /// data item interface or the data item proxy interface.
        /// </summary>
        protected virtual bool ShouldAddItemToCrossReference(Type connectionType)
        {
            return connectionType.GetInterface(typeof(IGlobalDataItemBase).FullName) != null || connectionType.GetInterface(typeof(IDataItemProxy).FullName) != null;
        }

        protected void AddCrossReferenceItem(ICrossReferenceContainerSignature storageContainer, object target, string propertyName, string referenceFullName)
        {
            var fullName = ElementHelper.GetFullName(target);
            storageContainer.AddReference(new DecoratedCrossReferenceItem(fullName, propertyName, referenceFullName));
        }
    }
}
