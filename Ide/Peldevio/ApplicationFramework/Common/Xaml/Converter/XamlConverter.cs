using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Core.Controls.Api.Mappings;
using log4net;

namespace Peldevio.ApplicationFramework.Common.Xaml.Converter
{
    /// <summary>
    /// Provides Types and Properties mapping between CF and WPF namespaces.
    /// </summary>
    public class XamlConverter
    {
        /// <summary>
        /// Gets mapped property.
        /// </summary>
        /// <param name="sourceType">Source type.</param>
        /// <param name="property">Property to retrieve.</param>
        /// <param name="mappedProperty">Mapped property.</param>
        /// <returns>Value indicating if property was mapped</returns>
        public bool GetMappedProperty(Type sourceType, string property, out string mappedProperty)
        {
            // Starts empty so every early return leaves the out value non-null.
            mappedProperty = string.Empty;

            var mappedType = this.GetXamlMappedType(sourceType);
            // The loop body runs once; each branch either returns or breaks.
            do
            {
                if (mappedType == null)
                {
                    return false;
                }

                // Cached results include misses stored as null, so a cached miss returns false
                // without looking at the attributes again.
                if (mappedType.MappedProperties.TryGetValue(property, out mappedProperty))
                {
                    return !string.IsNullOrEmpty(mappedProperty);
                }

                // Looks first at the property's own attribute, then at type-level attributes whose
                // SourceProperty matches, both on sourceType rather than the mapped type.
                var propertyAttribute = this.GetPropertyMapping(sourceType, property);
                if (propertyAttribute == null)
                {
                    // Caches the miss as null so later calls for the same property skip the
                    // attribute lookup.
                    mappedType.MappedProperties.Add(property, null);
                    return false;
                }

                mappedProperty = propertyAttribute.TargetProperty;

                break;
            }
            while (true);

            // A found mapping is cached and reported as true even if TargetProperty is empty,
            // whereas the same entry read from the cache later gives false.
            mappedType.MappedProperties.Add(property, mappedProperty);
            return true;
        }

        /// <summary>
        /// Gets mapped type.
        /// </summary>
        /// <param name="sourceType">Source type.</param>
        /// <returns>Mapped Type.</returns>
        public virtual Type GetMappedType(Type sourceType)
        {
            var xamlType = this.GetXamlMappedType(sourceType);
            return xamlType != null ? xamlType.Type : null;
        }

        /// <summary>
        /// Per-instance cache keyed by source type; only successful type lookups are stored, so
        /// types with no mapping attribute are looked up again on every call.
        /// </summary>
        private readonly Dictionary<Type, XamlMappedType> typeMappings = new Dictionary<Type, XamlMappedType>();
        private static readonly ILog Logger = LogManager.GetLogger(typeof(XamlConverter));

        /// <summary>
        /// Gets the XamlType from the specified type.
        /// </summary>
        private XamlMappedType GetXamlMappedType(Type type)
        {
            do
            {
                // ContainsKey rejects a null key with ArgumentNullException before
                // TryFindMapping's null check is reached.
                if (this.typeMappings.ContainsKey(type))
                {
                    return this.typeMappings[type];
                }

                var typeAttribute = this.TryFindMapping(type);
                if (typeAttribute == null)
                {
                    return null;
                }

                // The cached entry wraps MappedCFType, which is the type that GetMappedType
                // returns.
                var xamlType = new XamlMappedType(typeAttribute.MappedCFType);
                this.typeMappings.Add(type, xamlType);
                return xamlType;
            }
            while (true);
        }


        /// <summary>
        /// Tries to find a mapping.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>Returns the corresponding mapped type.</returns>
        private MappedCFTypeAttribute TryFindMapping(Type type)
        {
            if (type == null)
            {
                return null;
            }

            // TypeDescriptor returns attributes inherited from base classes as well, and the first
            // match is used.
            return TypeDescriptor.GetAttributes(type).OfType<MappedCFTypeAttribute>().FirstOrDefault();
        }


        /// <summary>
        /// Gets the mapping attribute from a specified type.
        /// </summary>
        private MappedCFPropertyAttribute GetPropertyMapping(Type type, string propertyName)
        {
            var attribute = this.GetPropertyMappingAttribute(type, propertyName);
            if (attribute != null)
            {
                return attribute;
            }
            return this.GetPropertyMappingFromBaseTypesRecursive(type, propertyName);
        }

        /// <summary>
        /// Gets the Attribute of the property mappings from the base types.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Attribute.</returns>
        private MappedCFPropertyAttribute GetPropertyMappingFromBaseTypesRecursive(Type type, string propertyName)
        {
            if (type == null)
            {
                return null;
            }

            // Matches type-level attributes by SourceProperty with ordinal string equality, so
            // names are case-sensitive.
            return
                TypeDescriptor.GetAttributes(type).OfType<MappedCFPropertyAttribute>().Where(
                    a => a.SourceProperty == propertyName).FirstOrDefault();
        }

        /// <summary>
        /// Gets the mapping attribute from a specified type.
        /// </summary>
        /// <param name="type">The mapping type.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Attribute.</returns>
        private MappedCFPropertyAttribute GetPropertyMappingAttribute(Type type, string propertyName)
        {
            // Returns null when the type has no property of that name, so no attribute is read.
            var property = TypeDescriptor.GetProperties(type)[propertyName];
            if (property == null)
            {
                return null;
            }

            return property.Attributes[typeof(MappedCFPropertyAttribute)] as MappedCFPropertyAttribute;
        }
    }
}
