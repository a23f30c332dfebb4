/*
 * Converts PointDList in two directions. For designer serialization, a list is described as a call
 * to the PointDList constructor that takes IEnumerable<PointD>, and it receives an array of the
 * current points. In the other direction, a WPF PointCollection is copied point by point into a
 * new PointDList, with each Point's X and Y becoming a PointD. All other source and target types
 * are handled by the base TypeConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    public class PointDListConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(PointCollection))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }
        
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(InstanceDescriptor) && value is PointDList pointList)
            {
                // GetConstructor with only a type array finds public constructors only, and the
                // parameter type must be exactly IEnumerable<PointD>.
                ConstructorInfo constructorInfo = typeof(PointDList).GetConstructor(new Type[] { typeof(IEnumerable<PointD>) });
                
                // ToArray takes a snapshot, so the descriptor holds a fixed array of the points in
                // list order rather than the live list.
                object[] values = new object[] { pointList.ToArray() };
                
                return new InstanceDescriptor(constructorInfo, values);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is PointCollection pointValue)
            {
                // An empty PointCollection gives an empty PointDList. The order of the points is
                // kept.
                PointDList pointDList = new PointDList();
                foreach (Point point in pointValue)
                {
                    pointDList.Add(new PointD(point.X, point.Y));
                }
                return pointDList;
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
