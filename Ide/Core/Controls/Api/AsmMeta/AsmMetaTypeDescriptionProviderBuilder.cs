using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Core.Controls.Api.AsmMeta
{
    /// <summary>
    /// Builds a type description provider over the provider registered for a type, which adds the
    /// attributes and property descriptors of the given providers.
    /// </summary>
    public class AsmMetaTypeDescriptionProviderBuilder
    {
        private readonly Type m_Type;
        private readonly List<IAttributeProvider> m_AttributeProviders = new List<IAttributeProvider>();
        private readonly List<IPropertyDescriptorProvider> m_PropertyDescriptorProviders = new List<IPropertyDescriptorProvider>();

        public AsmMetaTypeDescriptionProviderBuilder(Type type)
        {
            m_Type = type;
        }

        public AsmMetaTypeDescriptionProviderBuilder AddAttributeProvider(IAttributeProvider attributeProvider)
        {
            m_AttributeProviders.Add(attributeProvider);
            return this;
        }

        public AsmMetaTypeDescriptionProviderBuilder AddPropertyDescriptorProvider(IPropertyDescriptorProvider propertyDescriptorProvider)
        {
            m_PropertyDescriptorProviders.Add(propertyDescriptorProvider);
            return this;
        }

        /// <summary>
        /// The provider wraps the one registered for the type at this call, so it must be added for that same type.
        /// </summary>
        public TypeDescriptionProvider Build()
        {
            return new AsmMetaTypeDescriptionProvider(TypeDescriptor.GetProvider(m_Type),
                m_AttributeProviders.ToArray(), m_PropertyDescriptorProviders.ToArray());
        }

        private class AsmMetaTypeDescriptionProvider : TypeDescriptionProvider
        {
            private readonly IAttributeProvider[] m_AttributeProviders;
            private readonly IPropertyDescriptorProvider[] m_PropertyDescriptorProviders;
            private readonly ConcurrentDictionary<Type, Attribute[]> m_AddedAttributes = new ConcurrentDictionary<Type, Attribute[]>();

            public AsmMetaTypeDescriptionProvider(TypeDescriptionProvider parent,
                IAttributeProvider[] attributeProviders, IPropertyDescriptorProvider[] propertyDescriptorProviders)
                : base(parent)
            {
                m_AttributeProviders = attributeProviders;
                m_PropertyDescriptorProviders = propertyDescriptorProviders;
            }

            public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
            {
                ICustomTypeDescriptor parentDescriptor = base.GetTypeDescriptor(objectType, instance);
                Type type = objectType ?? (instance != null ? instance.GetType() : null);
                if (type == null)
                {
                    return parentDescriptor;
                }
                return new AsmMetaTypeDescriptor(parentDescriptor, type, m_AddedAttributes.GetOrAdd(type, GetAddedAttributes), m_PropertyDescriptorProviders);
            }

            /// <summary>
            /// The providers' attributes for a type, gathered once: of one kind, the first provider's wins.
            /// </summary>
            private Attribute[] GetAddedAttributes(Type type)
            {
                List<Attribute> added = new List<Attribute>();
                foreach (Attribute attribute in m_AttributeProviders.SelectMany(attributeProvider => attributeProvider.GetAttributes(type)))
                {
                    if (!added.Any(a => a.TypeId.Equals(attribute.TypeId)))
                    {
                        added.Add(attribute);
                    }
                }
                return added.ToArray();
            }
        }

        private class AsmMetaTypeDescriptor : CustomTypeDescriptor
        {
            private readonly Type m_Type;
            private readonly Attribute[] m_AddedAttributes;
            private readonly IPropertyDescriptorProvider[] m_PropertyDescriptorProviders;

            public AsmMetaTypeDescriptor(ICustomTypeDescriptor parent, Type type,
                Attribute[] addedAttributes, IPropertyDescriptorProvider[] propertyDescriptorProviders)
                : base(parent)
            {
                m_Type = type;
                m_AddedAttributes = addedAttributes;
                m_PropertyDescriptorProviders = propertyDescriptorProviders;
            }

            /// <summary>
            /// The type's own attributes are kept; of the added ones, the first provider that gives an
            /// attribute of a kind wins.
            /// </summary>
            public override AttributeCollection GetAttributes()
            {
                AttributeCollection attributes = base.GetAttributes();
                Attribute[] added = m_AddedAttributes.Where(attribute => !attributes.Cast<Attribute>().Any(a => a.TypeId.Equals(attribute.TypeId))).ToArray();
                return added.Length == 0 ? attributes : AttributeCollection.FromExisting(attributes, added);
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                return ProvideProperties(base.GetProperties());
            }

            /// <summary>
            /// The filter is applied after the providers, so it sees the attributes they add.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection properties = ProvideProperties(base.GetProperties());
                if (attributes == null || attributes.Length == 0)
                {
                    return properties;
                }
                return new PropertyDescriptorCollection(properties.Cast<PropertyDescriptor>()
                    .Where(p => attributes.All(a => p.Attributes.Contains(a))).ToArray());
            }

            private PropertyDescriptorCollection ProvideProperties(PropertyDescriptorCollection properties)
            {
                foreach (IPropertyDescriptorProvider propertyDescriptorProvider in m_PropertyDescriptorProviders)
                {
                    properties = propertyDescriptorProvider.GetProperties(m_Type, properties);
                }
                return properties;
            }
        }
    }
}
