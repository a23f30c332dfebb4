/*
 * Maps values of one enum type to EnumDisplayEntry objects carrying a localized name, a
 * description and a visibility flag, and maps those entries back to values, for WPF bindings. On
 * first use it reflects over the enum's members, reads the first EnumDisplayNameAttribute of each,
 * applies any matching entry from OverriddenDisplayEntries, and fills two dictionaries, one keyed
 * by value and one keyed by entry. Convert, ConvertBack and DisplayEntries all read those
 * dictionaries. Type and any overrides must therefore be set before the first of these calls,
 * because later changes are not picked up. A feature flag read at construction can force some
 * hidden members to be visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Peldevio.ApplicationFramework.Attributes;
using Core.Api.Feature;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.EncodingsList;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Common.Converters
{
   /// <summary>
   /// Entries written as XAML content inside the converter element are added to
   /// OverriddenDisplayEntries.
   /// </summary>
   [ContentProperty("OverriddenDisplayEntries")]
   public class EnumDisplayNameConverter : IValueConverter
   {
      #region Construction

      /// <summary>
      /// Resolves the feature security service from the service container, so the converter can be
      /// constructed without arguments.
      /// </summary>
      public EnumDisplayNameConverter() : this(ServiceContainerCF.GetService<IFeatureSecurityServiceIde>())
      {
      }

      public EnumDisplayNameConverter(IFeatureSecurityServiceIde featureSecurityService)
      {
         _localizationHelper = new LocalizationHelper();
         // The flag is read once here, so a later change of feature state does not affect this
         // instance.
         _isReactivateDeprecatedChartTypesFeatureActive = featureSecurityService.IsActivated<ReactivateDeprecatedChartTypesFeature>();
      }

      public EnumDisplayNameConverter(Type type, IFeatureSecurityServiceIde featureSecurityService) : this(featureSecurityService)
      {
         Type = type;
      }
      #endregion

      public Type Type
      {
         get
         {
            return _type;
         }
         set
         {
            // Only enum types are accepted, because the field reflection below expects enum
            // members.
            if (!value.IsEnum)
            {
               throw new ArgumentException(null);
            }

            _type = value;
         }
      }

      public ReadOnlyCollection<EnumDisplayEntry> DisplayEntries
      {
         get
         {
            InitializeDictionaries();

            // Reading this property triggers the build, and members that were dropped as invisible
            // are absent from the result.
            return _dictionary.Values.OfType<EnumDisplayEntry>().ToList().AsReadOnly();
         }
      }

      private void InitializeDictionaries()
      {
         System.Diagnostics.Debug.Assert(_type != null, "You have to set the type before it can be used");

         // The dictionaries are built only once. If no type is set yet, the method returns without
         // marking itself done, so a later call can still build them.
         if (_dictionariesInitialized || _type == null)
         {
            return;
         }

         _dictionariesInitialized = true;
         // Both dictionaries are closed Dictionary types over the runtime enum type, e.g.
         // Dictionary<Color, EnumDisplayEntry> for an enum named Color, and they are held through
         // the non-generic IDictionary interface.
         Type displayEntryDictionaryType = typeof(Dictionary<,>).GetGenericTypeDefinition().MakeGenericType(typeof(EnumDisplayEntry), _type);
         Type enumDictionaryType = typeof(Dictionary<,>).GetGenericTypeDefinition().MakeGenericType(_type, typeof(EnumDisplayEntry));
         _dictionary = (IDictionary)Activator.CreateInstance(enumDictionaryType);
         _dictionaryValuesAsKeys = (IDictionary)Activator.CreateInstance(displayEntryDictionaryType);
         // On an enum, the public static fields are exactly its declared members.
         FieldInfo[] fieldInfos = _type.GetFields(BindingFlags.Static | BindingFlags.Public);
         InitializingDictionaries(fieldInfos);
      }

      private void InitializingDictionaries(FieldInfo[] fieldInfos)
      {
         foreach (FieldInfo fieldInfo in fieldInfos)
         {
            object key = GetEnumDisplayAttributeFromField(fieldInfo, out EnumDisplayEntry displayEntry);

            // An entry is dropped only when IsVisible is explicitly false, and null counts as
            // visible. A dropped value gets a key in neither dictionary.
            if (displayEntry.IsVisible != null && !displayEntry.IsVisible.Value)
               continue;

            _dictionary.Add(key, displayEntry);
            // This reverse map serves ConvertBack, turning a selected entry back into its enum
            // value.
            _dictionaryValuesAsKeys.Add(displayEntry, key);
         }
      }

      /// <summary>
      /// Builds one member's entry in a fixed order: the attribute name and description, then the
      /// visibility, then the XAML override, then the feature-flag rule. Because the feature-flag
      /// rule comes last, it can make visible a member that an override hid.
      /// </summary>
      private object GetEnumDisplayAttributeFromField(FieldInfo fieldInfo, out EnumDisplayEntry displayEntry)
      {
         object enumValue = fieldInfo.GetValue(null);
         // Only the member's own attributes are read, and of those only the first is used below.
         EnumDisplayNameAttribute[] enumDisplayNameAttributes = fieldInfo.GetCustomAttributes(typeof(EnumDisplayNameAttribute), false) as EnumDisplayNameAttribute[];

         displayEntry = new EnumDisplayEntry
         {
            EnumValue = enumValue,
            Name = GetDisplayName(enumDisplayNameAttributes)
         };

         if (string.IsNullOrEmpty(displayEntry.Name))
         {
            // For example, a member Red with no attribute name, or an empty one, is shown as
            // "Red".
            displayEntry.Name = displayEntry.EnumValue.ToString();
         }

         displayEntry.Description = GetDescription(enumDisplayNameAttributes);
         displayEntry.IsVisible = GetIsVisible(enumDisplayNameAttributes);

         OverrideEntry(GetDisplayEntryByConvertedFromValue(enumValue), displayEntry);

         if (_isReactivateDeprecatedChartTypesFeatureActive)
         {
            // overwrite setting because this value is not from ngen but from generated code.
            // generated code sets these values with previews or deprecated entries always to invisible.
            // we want to handle this here instead of generating code.
            EnumDisplayNameAttribute firstOrDefault = enumDisplayNameAttributes.FirstOrDefault();

            if (firstOrDefault?.FeatureToEnsureVisible == typeof(ReactivateDeprecatedChartTypesFeature))
            {
               displayEntry.IsVisible = true;
            }
         }

         return enumValue;
      }

      /// <summary>
      /// Copies only the override's non-empty Name and Description and an IsVisible that has a
      /// value. An override can therefore change one field and keep the others from the attribute.
      /// </summary>
      private static void OverrideEntry(EnumDisplayEntry overriddenEntry, EnumDisplayEntry destinationEntry)
      {
         if (overriddenEntry == null)
            return;

         if (!String.IsNullOrEmpty(overriddenEntry.Name))
            destinationEntry.Name = overriddenEntry.Name;

         if (!String.IsNullOrEmpty(overriddenEntry.Description))
            destinationEntry.Description = overriddenEntry.Description;

         if (overriddenEntry.IsVisible.HasValue)
            destinationEntry.IsVisible = overriddenEntry.IsVisible;
      }

      private bool GetIsVisible(EnumDisplayNameAttribute[] enumDisplayNameAttributes)
      {
         EnumDisplayNameAttribute firstOrDefault = enumDisplayNameAttributes.FirstOrDefault();
         // A member without the attribute is visible.
         return firstOrDefault == null || firstOrDefault.IsVisible;
      }

      private string GetDisplayName(EnumDisplayNameAttribute[] enumDisplayNameAttributes)
      {
         EnumDisplayNameAttribute firstOrDefault = enumDisplayNameAttributes.FirstOrDefault();

         if (firstOrDefault == null)
         {
            return string.Empty;
         }

         // The attribute's DisplayName is passed with the enum type to the localization helper,
         // and the helper's result becomes the entry name.
         return _localizationHelper.LookupLocalizedResourceName(Type, firstOrDefault.DisplayName);
      }

      private string GetDescription(EnumDisplayNameAttribute[] enumDisplayNameAttributes)
      {
         EnumDisplayNameAttribute firstOrDefault = enumDisplayNameAttributes.FirstOrDefault();

         if (firstOrDefault == null)
         {
            return string.Empty;
         }

         return _localizationHelper.LookupLocalizedResourceName(Type, firstOrDefault.Description);
      }

      private EnumDisplayEntry GetDisplayEntryByConvertedFromValue(object val)
      {
         if (_overriddenDisplayEntries == null || !_overriddenDisplayEntries.Any())
         {
            return null;
         }

         // An override can hold its EnumValue either as the enum value itself, compared directly,
         // or as a member name string.
         return _overriddenDisplayEntries.Find(o =>
         {
            if (o.EnumValue.GetType() == Type)
            {
               return o.EnumValue.Equals(val);
            }

            // A string such as "Red" is parsed into the enum and compared by value. This parse
            // runs for each override tested against each member.
            object o1 = Enum.Parse(_type, o.EnumValue as String);
            return val.Equals(o1);
         });
      }

      public List<EnumDisplayEntry> OverriddenDisplayEntries
      {
         get
         {
            // Creating the list lazily lets XAML add content items through this getter.
            if (_overriddenDisplayEntries == null)
            {
               _overriddenDisplayEntries = new List<EnumDisplayEntry>();
            }

            return _overriddenDisplayEntries;
         }
      }

      protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         InitializeDictionaries();

         if (value == null)
         {
            // UnsetValue tells the binding that no value was produced.
            return DependencyProperty.UnsetValue;
         }

         // The non-generic IDictionary indexer returns null, rather than throwing, for a value
         // with no key, such as a hidden member.
         return _dictionary[value];
      }

      protected virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         InitializeDictionaries();

         if (value == null)
         {
            return DependencyProperty.UnsetValue;
         }

         // Expects one of the entry objects from DisplayEntries, and an entry with no key gives
         // null.
         return _dictionaryValuesAsKeys[value];
      }

      #region Private Members

      private Type _type;
      private IDictionary _dictionary;
      private IDictionary _dictionaryValuesAsKeys;
      private List<EnumDisplayEntry> _overriddenDisplayEntries;
      private bool _dictionariesInitialized;
      private readonly LocalizationHelper _localizationHelper;
      readonly bool _isReactivateDeprecatedChartTypesFeatureActive;

      #endregion

      /// <summary>
      /// The interface methods forward to the protected virtual overloads so that subclasses can
      /// change the conversion.
      /// </summary>
      object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         return Convert(value, targetType, parameter, culture);
      }

      object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         return ConvertBack(value, targetType, parameter, culture);
      }
   }
}
