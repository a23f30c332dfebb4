/*
 * Applies the named expression to a value and converts the result to the requested type.
 */
namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    using System;
    using System.Globalization;

    using Core.Component.Api.ComponentModel;
    using Core.Controls.Api.Bindings.PropertyBinders;

    using Interfaces;

    [PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.ExpressionConverterTypeConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    public class ExpressionConverter : RawConverterCF
    {        
        //// ____________________	 Constructors	

        public ExpressionConverter()
        {
        }

        public ExpressionConverter(string expressionName)
            : base(expressionName)
        {
        }

        //// ____________________	 METHODS	

        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any input that is not a VariantValue, null included, is wrapped, so the expression
            // always receives a VariantValue.
            var converted = value as VariantValue;
            if (converted == null)
            {
                converted = new VariantValue(value);
            }

            converted = ApplyExpression(converted);

            // A VariantValue target gets the expression result itself with everything it carries.
            // Any other type goes through SimpleTypeHelper.
            if (targetType == typeof (VariantValue))
            {
                return converted;
            }

            return SimpleTypeHelper.Convert(converted, targetType);
        }

    }
}
