using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    /// <summary>
    /// TypeConverter for the <see cref="ThicknessCF"/> class.
    /// </summary>
    public class ThicknessCFConverter : TypeConverter
    {
        #region public methods

        /// <summary>
        /// Determines whether the specified type can be converted to the target type.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="sourceType">Type of the source.</param>
        /// <returns>
        ///   <see langword="true"/> if the <paramref name="sourceType"/> can be converted to the target type; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        /// <summary>
        /// Converts the specified value from type <see cref="string"/> to <see cref="ThicknessCF" />.
        /// </summary>
        /// <param name="context">The <see cref="ITypeDescriptorContext" /> that provides a format context. </param>
        /// <param name="culture">The <see cref="CultureInfo" />  that is used to represent a particular culture.</param>
        /// <param name="value">The <see cref="object"/> that represents the converted value from type <see cref="T:System.String" />.</param>
        /// <returns><see cref="object"/></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
            value is string ? this.ConvertFromString((string)value) : base.ConvertFrom(context, culture, value);

        /// <summary>
        /// Determines whether this converter can convert an object of the specified source type to the native 
        /// type of the converter using the specified context.
        /// </summary>
        /// <param name="context">Provides additional format context.</param>
        /// <param name="destinationType">The destination.</param>
        /// <returns>
        ///   <see langword="true"/> if this converter can perform the conversion; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => 
            destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);

        /// <summary>
        /// Converts a ThicknessCF value to the specified type.
        /// </summary>
        /// <param name="context">Provides additional format context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value to convert. Can be <see langword="null"/>.</param>
        /// <param name="destinationType">Type of the destination. Must not be <see langword="null"/>.</param>
        /// <returns>Returns the converted value.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// 	<paramref name="destinationType" /> is <see langword="null"/>.
        /// </exception>        
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Rejecting a null destination up front gives a clear argument error instead of a
            // later failure inside the base converter.
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            // Only non-null ThicknessCF values get a constructor call; anything else, including
            // null, falls through to the base converter.
            if (destinationType == typeof(InstanceDescriptor) && value is ThicknessCF)
            {
                return ConvertToInstanceDescriptor((ThicknessCF)value);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Determines whether the data type of this converter can be 
        /// converted to an instance of the ThicknessCF.
        /// </summary>
        /// <param name="context">The <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>
        /// <c>true</c> if the data type of this converter can 
        /// be converted to an instance of the collection; otherwise, 
        /// <c>false</c>.
        /// </returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) => true;
        #endregion

        #region private static methods

        /// <summary>
        /// Converts the <see cref="ThicknessCF"/> to an <see cref="InstanceDescriptor"/>.
        /// </summary>
        /// <param name="thickness">The thickness.</param>
        /// <returns>
        /// A <see cref="InstanceDescriptor"/>.
        /// </returns>
        private static InstanceDescriptor ConvertToInstanceDescriptor(ThicknessCF thickness)
        {
            // A null or empty thickness is serialized as a call to the parameterless constructor
            // rather than the four-int one.
            if (thickness != null && !thickness.IsEmpty)
            {
                // The argument order must match the constructor's parameter order, which is why
                // values are listed as Left, Top, Right, Bottom.
                var constructorInfo = typeof(ThicknessCF).GetConstructor(new[] { typeof(int), typeof(int), typeof(int), typeof(int) });
                var values = new object[] { thickness.Left, thickness.Top, thickness.Right, thickness.Bottom };
                // Passing true marks the descriptor as complete, so no property assignments are
                // added after the constructor call.
                return new InstanceDescriptor(constructorInfo, values, true);
            }

            // The empty array selects the parameterless constructor, so the serialized code
            // restores a default-constructed thickness.
            return new InstanceDescriptor(typeof(ThicknessCF).GetConstructor(new Type[] { }), new object[] { }, true);
        }

        /// <summary>
        /// Converts the specified <see cref="string"/> into <see cref="ThicknessCF"/>.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns><see cref="ThicknessCF"/></returns>
        private ThicknessCF ConvertFromString(string input)
        {
            ThicknessCF thickness = null;
            // The text is split on '|' and each part goes through int.Parse, so "1|2|3|4" gives
            // Left 1, Top 2, Right 3, Bottom 4. A non-numeric part, or an empty part as in
            // "1||3|4", throws a FormatException before the length check runs.
            int[] values = input.Split('|').Select(a => int.Parse(a)).ToArray();

            // Exactly four parts are used as Left, Top, Right, Bottom in that order; any other
            // count that parses, such as "5" or "1|2|3", gives the fallback thickness.
            if (values.Length == 4)
            {
                thickness = new ThicknessCF(values[0], values[1], values[2], values[3]);
            }
            else
            {
                // The fallback is a uniform thickness of 2 on every side.
                thickness = new ThicknessCF(2, 2, 2, 2);
            }

            return thickness;
        }

        #endregion
    }
}
