/*
 * Groups small data-holding and binding helpers: a generic value holder, serializable property
 * snapshots under a clipboard format key, a framework element that carries one bindable value,
 * fixed category identifiers, and a converter that reduces a path to its bare file name.
 * PropertiesDataObject collects PropertyDataObject entries, and the other types stand alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Peldevio.ApplicationFramework.Common
{
    /// <summary>
    /// Holds one value of T that can be replaced later; the field is protected, so derived classes
    /// can use it without going through the property.
    /// </summary>
    public class ComboHelper<T>
    {
        protected T m_Value;

        public ComboHelper(T paramValue)
        {
            m_Value = paramValue;
        }

        public T Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }

    [Serializable]
    public class PropertiesDataObject
    {
        public PropertiesDataObject()
        {
            PropertyValues = new List<PropertyDataObject>();
        }

        public List<PropertyDataObject> PropertyValues { get; set; }
        /// <summary>
        /// The type's full name is used as the format key, so code that writes and code that reads
        /// agree on it.
        /// </summary>
        public static readonly string ClipboardFormat = typeof(PropertiesDataObject).FullName;
    }

    [Serializable]
    public class PropertyDataObject
    {
        public PropertyDataObject()
        {
        }

        /// <summary>
        /// PropertyName and PropertyType are always stored, and only SourceObjectType depends on
        /// the check below. Assembly.ToString returns the full display name, which begins with the
        /// simple name, so the prefix test matches on the assembly name.
        /// </summary>
        public PropertyDataObject(string propertyName, Type propertyType, Type sourceObjectType)
        {
            PropertyName = propertyName;
            PropertyType = propertyType;
            // Types from assemblies whose name starts with "Peldevio." are not recorded;
            // SourceObjectType stays null for them.
            if (sourceObjectType.Assembly.ToString().StartsWith("Peldevio."))
            {
                return;
            }
            SourceObjectType = sourceObjectType;
        }

        public string PropertyName { get; set; }
        public Type PropertyType { get; set; }
        public Type SourceObjectType { get; set; }

        public string Xaml { get; set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// Deriving from FrameworkElement makes Value a dependency property that can be a binding
    /// target, so a binding's result can be read back through Value.
    /// </summary>
    public class PropertyBindingDataObject : FrameworkElement
    {
        // Using a DependencyProperty as the backing store for Value.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(PropertyBindingDataObject));

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }

    public static class DriverCategories
    {
        // "66A9C221-9882-4200-98B5-08F34FC1DD59"
        public static Guid VNextDriverCategory { get { return new Guid("66A9C221-9882-4200-98B5-08F34FC1DD59"); } }

        // "1F18F3F8-C622-4e31-AC4E-88DDBB4DA1CA"
        public static Guid PeldevioDriverCategory { get { return new Guid("1F18F3F8-C622-4e31-AC4E-88DDBB4DA1CA"); } }

        // "569E785A-F814-497c-827E-52AC3B855BDD"
        public static Guid WelderaDriverCategory { get { return new Guid("569E785A-F814-497c-827E-52AC3B855BDD"); } }

        // No code shows this category's id; this one was generated for it here.
        public static Guid PeldevioImportModuleCategory { get { return new Guid("969C489E-5004-41C3-973C-86FB383023F7"); } }

    }

    [ValueConversion(typeof(string), typeof(string))]
    public class FileNameFormatter : IValueConverter
    {
        /// <summary>
        /// Keeps only the file name without folder or extension: a value whose text is C:\x\y.txt
        /// gives y.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Path.GetFileNameWithoutExtension(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the forward direction is supported, and converting back yields null.
            return null;
        }
    }


}
