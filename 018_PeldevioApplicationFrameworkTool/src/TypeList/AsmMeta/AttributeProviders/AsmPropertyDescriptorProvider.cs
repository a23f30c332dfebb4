using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Core.Controls.Api.AsmMeta;
using Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeConverters;

namespace Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeProviders
{
    /// <summary>
    /// Gives each property the attributes its counterpart in the metadata assembly of the property's
    /// declaring library declares.
    /// </summary>
    public class AsmPropertyDescriptorProvider : IPropertyDescriptorProvider
    {
        public PropertyDescriptorCollection GetProperties(Type type, PropertyDescriptorCollection properties)
        {
            PropertyDescriptor[] result = new PropertyDescriptor[properties.Count];
            bool changed = false;
            for (int i = 0; i < properties.Count; i++)
            {
                PropertyDescriptor property = properties[i];
                Attribute[] attributes = GetMetaAttributes(property);
                if (attributes.Length > 0)
                {
                    result[i] = TypeDescriptor.CreateProperty(property.ComponentType, property, attributes);
                    changed = true;
                }
                else
                {
                    result[i] = property;
                }
            }
            return changed ? new PropertyDescriptorCollection(result) : properties;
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
                PropertyInfo metaProperty = metaType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                    .FirstOrDefault(p => p.Name == property.Name);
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
