/*
 * Extends WPF's ThicknessConverter so that a Thickness can also be converted to int. Only the Left
 * side is used, and every other conversion is left to the base class.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    public class ExtendedThicknessConverter : ThicknessConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext typeDescriptorContext, Type destinationType)
        {
            if (destinationType == typeof(int))
            {
                return true;
            }

            return base.CanConvertTo(typeDescriptorContext, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext typeDescriptorContext, System.Globalization.CultureInfo cultureInfo, object value, Type destinationType)
        {
            // A null value falls through to the base converter, even when the requested target
            // type is int.
            if (destinationType == typeof(int) && value != null)
            {
                var thickness = (Thickness)value;
                // Top, Right and Bottom are ignored. Convert.ToInt32 rounds half to even, so a
                // Left of 2.5 gives 2 and 3.5 gives 4.
                return Convert.ToInt32(thickness.Left);
            }

            return base.ConvertTo(typeDescriptorContext, cultureInfo, value, destinationType);
        }
    }
}
