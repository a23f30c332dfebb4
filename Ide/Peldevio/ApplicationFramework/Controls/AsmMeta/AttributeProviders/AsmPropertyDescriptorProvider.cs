using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Core.Controls.Api.AsmMeta;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeConverters;

namespace Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeProviders
{
    /// <summary>
    /// Gives each property the attributes its counterpart in the metadata assembly of the property's
    /// declaring library declares.
    /// </summary>
    public class AsmPropertyDescriptorProvider : IPropertyDescriptorProvider
    {
        // Each property is described once (by reference: a descriptor's Equals ignores its component type).
        private readonly ConditionalWeakTable<PropertyDescriptor, PropertyDescriptor> m_Described = new ConditionalWeakTable<PropertyDescriptor, PropertyDescriptor>();

        public PropertyDescriptorCollection GetProperties(Type type, PropertyDescriptorCollection properties)
        {
            PropertyDescriptor[] result = new PropertyDescriptor[properties.Count];
            bool changed = false;
            for (int i = 0; i < properties.Count; i++)
            {
                result[i] = m_Described.GetValue(properties[i], Describe);
                changed |= result[i] != properties[i];
            }
            return changed ? new PropertyDescriptorCollection(result) : properties;
        }

        private static PropertyDescriptor Describe(PropertyDescriptor property)
        {
            Attribute[] attributes = GetMetaAttributes(property);
            return attributes.Length > 0 ? TypeDescriptor.CreateProperty(property.ComponentType, property, attributes) : property;
        }

        private static Attribute[] GetMetaAttributes(PropertyDescriptor property)
        {
            Type metaType = AsmMetaTypes.Find(property.ComponentType);
            if (metaType == null)
            {
                return new Attribute[0];
            }
            try
            {
                PropertyInfo metaProperty = ReflectionOnlyHelper.GetProperty(metaType.FullName, metaType.Assembly.Location, property.Name);
                if (metaProperty == null)
                {
                    return new Attribute[0];
                }
                return CustomAttributeDataConverter.Convert(CustomAttributeData.GetCustomAttributes(metaProperty));
            }
            catch (Exception)
            {
                return new Attribute[0];
            }
        }
    }
}
