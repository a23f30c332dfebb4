/*
 * Serves as the base for the WPF-to-CF converters. It delegates every conversion and
 * standard-values query to the TypeConverter obtained from the parent ICustomTypeDescriptor.
 * Subclasses add their own source or destination types and call these base members for everything
 * else, so requests they do not handle end at the parent's converter. When no parent descriptor
 * was supplied, a plain TypeConverter answers instead.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
   public class WPFToCFTypeConverter : TypeConverter
   {
      private readonly ICustomTypeDescriptor parentTypeDescriptor;

      public WPFToCFTypeConverter(ICustomTypeDescriptor parentTypeDescriptor)
      {
         this.parentTypeDescriptor = parentTypeDescriptor;
      }

      /// <summary>
      /// Filled lazily from ServiceContainerCF the first time the property is read. While the
      /// lookup returns null, it is retried on every access.
      /// </summary>
      private IWPFToCFCodeGeneratorService IWPFCFCodeGeneratorService;
      public IWPFToCFCodeGeneratorService WPFToCFCodeGeneratorService
      {
         get
         {
            if (IWPFCFCodeGeneratorService == null)
            {
               IWPFCFCodeGeneratorService = ServiceContainerCF.GetService<IWPFToCFCodeGeneratorService>();
            }
            return IWPFCFCodeGeneratorService;
         }
      }

      public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
      {
         return BaseConverter.CanConvertFrom(context, sourceType);
      }

      public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
      {
         return BaseConverter.CanConvertTo(context, destinationType);
      }

      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
         return BaseConverter.ConvertFrom(context, culture, value);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
      {
         try
         {
            // An unsupported conversion yields null instead of an exception. ConvertFrom has no
            // such guard, so its exceptions reach the caller.
            return BaseConverter.ConvertTo(context, culture, value, destinationType);
         }
         catch (NotSupportedException)
         {
            // The requested conversion is not supported
            // This could happen because it is impossible to create an instance of the object that has
            // to be converted
         }

         return null;
      }

      public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
      {
         return BaseConverter.GetStandardValuesSupported(context);
      }

      public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
      {
         return BaseConverter.GetStandardValues(context);
      }

      public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
      {
         return BaseConverter.GetStandardValuesExclusive(context);
      }

      public TypeConverter BaseConverter
      {
         get
         {
            // Resolved on every access rather than cached, so each delegated call asks the parent
            // descriptor again. Without a parent, a new default TypeConverter is created each
            // time.
            return parentTypeDescriptor != null ? parentTypeDescriptor.GetConverter() : new TypeConverter();
         }
      }
   }
}
