/*
 * Supplies custom TypeConverters for a fixed set of WPF value types through the
 * System.ComponentModel TypeDescriptor machinery. WPFToCFTypeDescriptionProvider is built around
 * the provider already registered for a type. For Brush, SolidColorBrush, Thickness, FontWeight,
 * FontStyle, TextDecorationCollection, Visibility and BitmapEffect it returns a
 * WPFToCFTypeDescriptor that wraps the default descriptor, and every other type goes back to the
 * default provider. The descriptor's GetConverter picks a WPFToCF converter class by value type
 * and caches it, and the Visibility converter turns Visibility values into bool.
 */
namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Effects;

    public class WPFToCFTypeDescriptionProvider : TypeDescriptionProvider
    {
        private readonly TypeDescriptionProvider _defaultProvider;
        private readonly Dictionary<System.Type, WPFToCFTypeDescriptor> _wpfToRUNormalTypeDescriptorCache;
        /// <summary>
        /// Fetches the provider currently registered for type and uses it in two roles: as the base
        /// parent, which answers unhandled requests, and as _defaultProvider, which supplies the
        /// descriptor each WPFToCFTypeDescriptor wraps.
        /// </summary>
        public WPFToCFTypeDescriptionProvider(System.Type type)
          : base(TypeDescriptor.GetProvider(type))
        {
            _defaultProvider =
              TypeDescriptor.GetProvider(type);
            _wpfToRUNormalTypeDescriptorCache = new Dictionary<System.Type, WPFToCFTypeDescriptor>();
        }
        public override ICustomTypeDescriptor GetTypeDescriptor(System.Type objectType, object instance)
        {
            WPFToCFTypeDescriptor typeDescriptor;
            // The cache is only used for type-level requests with no instance, because a
            // descriptor built for a particular instance may differ and is never stored.
            if (instance == null && _wpfToRUNormalTypeDescriptorCache.TryGetValue(objectType, out typeDescriptor))
            {
                return typeDescriptor;
            }
            // This type list must match the branches in WPFToCFTypeDescriptor.GetConverter; a type
            // listed here without a branch there gets its parent descriptor's converter.
            if (objectType == typeof(System.Windows.Media.Brush) || objectType == typeof(System.Windows.Media.SolidColorBrush)
                || objectType == typeof(System.Windows.Thickness) || objectType == typeof(System.Windows.FontWeight) || objectType == typeof(System.Windows.FontStyle)
                || objectType == typeof(System.Windows.TextDecorationCollection)
                || objectType == typeof(System.Windows.Visibility) || objectType == typeof(System.Windows.Media.Effects.BitmapEffect))
            {
                typeDescriptor = new WPFToCFTypeDescriptor(this, _defaultProvider.GetTypeDescriptor(objectType, instance), objectType);
                if (instance == null)
                {
                    // Reached only after TryGetValue above missed for the same null-instance key,
                    // so Add does not meet a duplicate here.
                    _wpfToRUNormalTypeDescriptorCache.Add(objectType, typeDescriptor);
                }
                return typeDescriptor;
            }

            // Types outside the list are answered by the parent provider passed to the base
            // constructor.
            return base.GetTypeDescriptor(objectType, instance);
        }
    }

    public class WPFToCFTypeDescriptor : CustomTypeDescriptor
    {
        /// <summary>
        /// Always keyed by _valueType, so it holds at most one converter per descriptor.
        /// </summary>
        private readonly Dictionary<System.Type, System.ComponentModel.TypeConverter> _typeConverters;
        private WPFToCFTypeDescriptionProvider _wpfToRUNormalTypeDescriptionProvider;
        private readonly ICustomTypeDescriptor _parentTypeDescriptor;
        private readonly System.Type _valueType;
        public WPFToCFTypeDescriptor(WPFToCFTypeDescriptionProvider wpfToCFTypeDescriptionProvider, ICustomTypeDescriptor parentTypeDescriptor,
                System.Type valueType): base(parentTypeDescriptor)
        {
            _typeConverters = new Dictionary<System.Type, TypeConverter>();
            _wpfToRUNormalTypeDescriptionProvider = wpfToCFTypeDescriptionProvider;
            _parentTypeDescriptor = parentTypeDescriptor;
            _valueType = valueType;
        }

        public override TypeConverter GetConverter()
        {
            TypeConverter customConverter;
            if (_typeConverters.TryGetValue(_valueType, out customConverter))
            {
                return customConverter;
            }
            if (_valueType == typeof(System.Windows.Media.Brush) || _valueType == typeof(System.Windows.Media.SolidColorBrush))
            {
                customConverter = new WPFToCFBrushConverter(_parentTypeDescriptor);
            }
            else if (_valueType == typeof(System.Windows.Thickness))
            {
                customConverter = new WPFToCFThicknessConverter(_parentTypeDescriptor);
            }
            else if (_valueType == typeof(System.Windows.FontWeight))
            {
                customConverter = new WPFToCFFontWeightConverter(_parentTypeDescriptor);
            }
            else if (_valueType == typeof(System.Windows.FontStyle))
            {
                customConverter = new WPFToCFFontStyleConverter(_parentTypeDescriptor);
            }
            else if (_valueType == typeof(System.Windows.TextDecorationCollection))
            {
                customConverter = new WPFToCFTextDecorationsConverter(_parentTypeDescriptor);
            }
            else if (_valueType == typeof(System.Windows.Visibility))
            {
                customConverter = new WPFToCFVisibilityConverter(_parentTypeDescriptor);
            }
            else if (_valueType == typeof(System.Windows.Media.Effects.BitmapEffect))
            {
                customConverter = new WPFToCFBitmapEffectConverter(_parentTypeDescriptor);
            }

            // customConverter is still null when no branch matched, because TryGetValue set it to
            // null on a miss; the fallback converter from the parent descriptor is not cached.
            if (customConverter != null)
            {
                _typeConverters.Add(_valueType, customConverter);
                return customConverter;
            }
            else
            {
                return _parentTypeDescriptor.GetConverter();
            }
        }
    }

    public class WPFToCFVisibilityConverter : WPFToCFTypeConverter
    {
        /// <summary>
        /// Created on first use by the Converter property below.
        /// </summary>
        private BooleanToVisibilityConverter converter;

        public WPFToCFVisibilityConverter(ICustomTypeDescriptor parentTypeDescriptor)
            : base(parentTypeDescriptor)
        {
        }

        private BooleanToVisibilityConverter Converter
        {
            get
            {
                if (this.converter == null)
                {
                    this.converter = new BooleanToVisibilityConverter();
                }

                return this.converter;
            }
        }

        /// <summary>
        /// bool is always a supported target; other targets are decided by the base converter.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            if (destinationType == typeof(bool))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            // For a property named Visibility the bool is inverted, so Visible gives false and
            // Collapsed or Hidden give true; in any other context the plain mapping applies and
            // Visible gives true. value must be a boxed Visibility, otherwise the cast throws.
            if (context?.PropertyDescriptor != null && context.PropertyDescriptor.Name == FrameworkElement.VisibilityProperty.Name && destinationType == typeof(bool))
                return !this.ConvertToBool((Visibility)value);
            else if (destinationType == typeof(bool))
                return this.ConvertToBool((Visibility)value);
            else
                return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// BooleanToVisibilityConverter.ConvertBack returns true only for Visibility.Visible;
        /// target type, parameter and culture are passed as null.
        /// </summary>
        private bool ConvertToBool(Visibility v) => (bool)this.Converter.ConvertBack(v, null, null, null);
    }
}
