/*
 * Reports a WPF FontWeight as a bold flag when bool is requested, and leaves every other
 * conversion to WPFToCFTypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
   public class WPFToCFFontWeightConverter : WPFToCFTypeConverter
 {
    public WPFToCFFontWeightConverter(ICustomTypeDescriptor parentTypeDescriptor)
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
       // value must be a boxed FontWeight; the unboxing cast throws for anything else.
       if (destinationType == typeof(bool))
       return MapFontWeightToIsBold((FontWeight)value);
       else
       return base.ConvertTo(context, culture, value, destinationType);
    }

    private object MapFontWeightToIsBold(FontWeight fontWeight)
    {
       // Any weight heavier than Normal counts as bold. Medium (500) already yields true, while
       // Normal (400) and lighter weights yield false.
       return fontWeight > FontWeights.Normal? true : false;
    }

 }
}
