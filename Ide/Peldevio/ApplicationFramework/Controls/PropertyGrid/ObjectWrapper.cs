using System;
using System.ComponentModel;
using System.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.PropertyGrid
{
    /// <summary>
    /// Describes a selected component to the property grid: its properties without the blacklisted ones,
    /// under the display names and categories of the <see cref="IObjectPropertyService"/>; values are read
    /// from and written to the component itself.
    /// </summary>
    public class ObjectWrapper : CustomTypeDescriptor
    {
        private readonly object m_component;

        public ObjectWrapper(object component)
            : base(TypeDescriptor.GetProvider(component).GetTypeDescriptor(component))
        {
            m_component = component;
        }

        /// <summary>
        /// The wrapped component.
        /// </summary>
        public object Component
        {
            get { return m_component; }
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var properties = attributes == null ? base.GetProperties() : base.GetProperties(attributes);
            var propertyService = ServiceContainerCF.GetServiceSafe<IObjectPropertyService>();
            if (propertyService == null)
            {
                return properties;
            }

            var type = m_component.GetType();
            var shown = properties.Cast<PropertyDescriptor>()
                .Where(descriptor => !propertyService.IsBlacklisted(type, descriptor))
                .Select(descriptor => (PropertyDescriptor)new WrappedPropertyDescriptor(descriptor, propertyService.GetDisplayName(type, descriptor), propertyService.GetCategory(type, descriptor)))
                .ToArray();
            return new PropertyDescriptorCollection(shown, true);
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return m_component;
        }

        private sealed class WrappedPropertyDescriptor : PropertyDescriptor
        {
            private readonly PropertyDescriptor m_inner;
            private readonly string m_displayName;
            private readonly string m_category;

            public WrappedPropertyDescriptor(PropertyDescriptor inner, string displayName, string category)
                : base(inner)
            {
                m_inner = inner;
                m_displayName = displayName;
                m_category = category;
            }

            public override string DisplayName
            {
                get { return String.IsNullOrEmpty(m_displayName) ? m_inner.DisplayName : m_displayName; }
            }

            public override string Category
            {
                get { return String.IsNullOrEmpty(m_category) ? m_inner.Category : m_category; }
            }

            public override Type ComponentType
            {
                get { return m_inner.ComponentType; }
            }

            public override bool IsReadOnly
            {
                get { return m_inner.IsReadOnly; }
            }

            public override Type PropertyType
            {
                get { return m_inner.PropertyType; }
            }

            public override TypeConverter Converter
            {
                get { return m_inner.Converter; }
            }

            public override bool CanResetValue(object component)
            {
                return m_inner.CanResetValue(component);
            }

            public override object GetValue(object component)
            {
                return m_inner.GetValue(component);
            }

            public override void ResetValue(object component)
            {
                m_inner.ResetValue(component);
            }

            public override void SetValue(object component, object value)
            {
                m_inner.SetValue(component, value);
            }

            public override bool ShouldSerializeValue(object component)
            {
                return m_inner.ShouldSerializeValue(component);
            }
        }
    }
}
