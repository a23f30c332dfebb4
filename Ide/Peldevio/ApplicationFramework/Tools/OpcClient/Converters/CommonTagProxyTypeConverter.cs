using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Proxies;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Converters
{
    /// <summary>
    /// Base for converters that let the designer serializer write a tag proxy as a call that
    /// rebuilds it, rather than as a literal value.
    /// </summary>
    public abstract class CommonTagProxyTypeConverter<TProxy> : TypeConverter
    {
        #region Public methods

        #region Overrides

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destinationType">A <see cref="T:System.Type"/> that represents the type you want to convert to.</param>
        /// <returns>True if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // InstanceDescriptor is what CodeDom serialization asks for; claiming it here is what
            // makes ConvertTo below get called for proxies.
            if (destinationType == typeof(InstanceDescriptor))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type.
        /// </summary>
        /// <param name="context">A <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The object to convert.</param>
        /// <param name="destinationType">The type to convert the object to.</param>
        /// <returns>The converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Arguments input validation
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            // Any other destination type, or a value that is not a TProxy, falls through to the
            // base converter, which handles string and otherwise throws NotSupportedException.
            if (destinationType == typeof(InstanceDescriptor))
            {
                // Check if the value passed in is of the proper type
                if (value is TProxy)
                {
                    TProxy structuredTagProxy = (TProxy)value;
                    return GetInstanceDescriptor(structuredTagProxy);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion

        #endregion
        /// <summary>
        /// Implementations return a descriptor whose member, invoked with its arguments, recreates
        /// an equivalent proxy.
        /// </summary>
        protected abstract InstanceDescriptor GetInstanceDescriptor(TProxy structuredTagProxy);
    }
}
