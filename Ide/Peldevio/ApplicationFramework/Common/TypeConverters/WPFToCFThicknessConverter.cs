/*
 * Converts a WPF Thickness to the ThicknessCF model or to a single double, and converts a double
 * back into a Thickness. ConvertTo copies the four sides into a ThicknessCF, or returns the Top
 * side alone when double is requested. ConvertFrom turns a double into a uniform Thickness. All
 * other types pass to WPFToCFTypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using log4net;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
   public class WPFToCFThicknessConverter : WPFToCFTypeConverter
   {
      private static readonly ILog Log = LogManager.GetLogger(typeof(WPFToCFThicknessConverter));

      public WPFToCFThicknessConverter(ICustomTypeDescriptor parentTypeDescriptor)
         : base(parentTypeDescriptor)
      {
      }
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
         if (destinationType == typeof(ThicknessCF) || destinationType == typeof(double))
            return true;
         return base.CanConvertTo(context, destinationType);
      }

      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
         if (sourceType == typeof(double))
            return true;
         return base.CanConvertFrom(context, sourceType);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
         if (destinationType == typeof(ThicknessCF))
            return ConvertWPFToCFThickness(((Thickness)value));
         else if (destinationType == typeof(double))
         {
            Thickness thickness = (Thickness)value;
            // Only Top is reported, so Thickness(1,2,3,4) becomes 2 and the other sides are lost.
            // Converting 2 back gives Thickness(2,2,2,2), not the original value.
            return thickness.Top;
         }
         else
            return base.ConvertTo(context, culture, value, destinationType);
      }


      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
         if (value is double)
         {
            // The single-value constructor applies the number to all four sides.
            return new Thickness((double)value);
         }
         return base.ConvertFrom(context, culture, value);
      }


      private ThicknessCF ConvertWPFToCFThickness(Thickness thickness)
      {
         return new ThicknessCF(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
      }
   }
}
