using System;
using System.ComponentModel;
using System.Globalization;
using Core.Controls.Api.Designer;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Provides a type converter that can be used to convert comma separated strings to a list of security groups.
    /// </summary>
    /// <seealso cref="System.ComponentModel.TypeConverter" />
    public class SecurityGroupsConverter : TypeConverter
    {
        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="sourceType">A <see cref="T:System.Type" /> that represents the type you want to convert from.</param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are converted here; other source types defer to the base converter.
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the input string to a <see cref="ISecurityGroups"/> object.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo" /> to use as the current culture.</param>
        /// <param name="value">The input value to be converted.</param>
        /// <returns>
        /// An object that represents the converted value.
        /// </returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var stringValue = value as string;
            if (stringValue == null)
                return base.ConvertFrom(context, culture, value);

            // The designer and the runtime resolve groups through different security service
            // interfaces, so the design-mode check selects which service parses the
            // comma-separated names.
            if (PeldevioDesignerProperties.IsInDesignMode)
                return ServiceContainerCF.GetService<ISecurityService>().GetSecurityGroups(stringValue);

            return ServiceContainerCF.GetService<ISecurityServiceCF>().GetSecurityGroups(stringValue);
        }
    }
}
