/*
 * Lets a property grid read a WPF FontStyle as an italic flag. Conversion to bool is answered
 * here, and every other type request goes to WPFToCFTypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
   public class WPFToCFFontStyleConverter : WPFToCFTypeConverter
   {
      public WPFToCFFontStyleConverter(ICustomTypeDescriptor parentTypeDescriptor)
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
         // value must be a boxed FontStyle; the unboxing cast throws for anything else.
         if (destinationType == typeof(bool))
            return MapFontStyleToIsItalic((FontStyle)value);
         else
            return base.ConvertTo(context, culture, value, destinationType);
      }

      private object MapFontStyleToIsItalic(FontStyle fontStyle)
      {
         // Only Italic yields true; Oblique and Normal both map to false.
         return fontStyle == FontStyles.Italic ? true : false;
      }

   }
}
