/*
 * Lets designer serialization describe a PointD as a call to its public (double, double)
 * constructor with X and Y. No other conversion is added; any other request goes to the base
 * TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    public class PointDConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(InstanceDescriptor) && value is PointD pointD)
            {
                // GetConstructor with only a type array finds public constructors only.
                ConstructorInfo constructorInfo = typeof(PointD).GetConstructor(new Type[] { typeof(double), typeof(double) });
                // For example, PointD with X 1.5 and Y 2 is described as new PointD(1.5, 2.0). The
                // two-argument InstanceDescriptor constructor marks the description as complete.
                return new InstanceDescriptor(constructorInfo, new object[] { pointD.X, pointD.Y });
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
