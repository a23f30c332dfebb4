/*
 * Reports a WPF TextDecorationCollection as an underline flag when bool is requested, and passes
 * every other conversion to WPFToCFTypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
   public class WPFToCFTextDecorationsConverter : WPFToCFTypeConverter
   {
      public WPFToCFTextDecorationsConverter(ICustomTypeDescriptor parentTypeDescriptor)
         : base(parentTypeDescriptor)
      {
      }
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
         if (destinationType == typeof(bool))
            return true;
         else
            return base.CanConvertTo(context, destinationType);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
         // A null value casts to a null collection and is handled in the mapping instead of
         // throwing.
         if (destinationType == typeof(bool))
            return MapTextDecorationToIsUnderlined((TextDecorationCollection)value);
         else
            return base.ConvertTo(context, culture, value, destinationType);
      }

      private object MapTextDecorationToIsUnderlined(TextDecorationCollection textDecoration)
      {
         // Only the first decoration is inspected. A null or empty collection gives false, and so
         // does a collection holding Strikethrough followed by Underline.
         return (textDecoration != null && textDecoration.Count > 0 && textDecoration[0].Location == TextDecorationLocation.Underline);
      }
   }
}
