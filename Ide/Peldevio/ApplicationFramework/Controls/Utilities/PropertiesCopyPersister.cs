using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Utilities
{
    /// <summary>
    /// Copies property values of a screen object to the clipboard and pastes them onto other objects.
    /// </summary>
    public class PropertiesCopyPersister
    {
        /// <summary>
        /// True when the object sits in a screen (an <see cref="IScreenWindow"/> is among its parents).
        /// </summary>
        public bool IsObjectInScreen(object obj)
        {
            var current = obj as DependencyObject;
            while (current != null)
            {
                if (current is IScreenWindow)
                    return true;
                current = LogicalTreeHelper.GetParent(current) ?? (current is Visual ? VisualTreeHelper.GetParent(current) : null);
            }
            return false;
        }

        /// <summary>
        /// Only properties that can be written back can be copied.
        /// </summary>
        public bool IsCopySupported(PropertyDescriptor propDescriptor)
        {
            return propDescriptor != null && !propDescriptor.IsReadOnly;
        }

        /// <summary>
        /// Puts the values of the given properties on the clipboard as a <see cref="PropertiesDataObject"/>.
        /// </summary>
        public void Copy(object obj, IEnumerable<PropertyDescriptor> propDescriptors)
        {
            var data = new PropertiesDataObject();
            foreach (var descriptor in propDescriptors)
            {
                var item = new PropertyDataObject(descriptor.Name, descriptor.PropertyType, obj.GetType());
                var value = descriptor.GetValue(obj);
                if (value == null || value.GetType().IsSerializable)
                    item.Value = value;
                else
                    item.Xaml = XamlWriter.Save(value);
                data.PropertyValues.Add(item);
            }
            Clipboard.SetData(PropertiesDataObject.ClipboardFormat, data);
        }

        /// <summary>
        /// Writes the copied values onto the same-named, same-typed, writable properties of the target.
        /// </summary>
        public void Paste(object target, PropertiesDataObject data)
        {
            var properties = TypeDescriptor.GetProperties(target);
            foreach (var item in data.PropertyValues)
            {
                var descriptor = properties[item.PropertyName];
                if (descriptor == null || descriptor.IsReadOnly || descriptor.PropertyType != item.PropertyType)
                    continue;
                var value = item.Xaml != null ? XamlReader.Parse(item.Xaml) : item.Value;
                descriptor.SetValue(target, value);
            }
        }
    }
}
