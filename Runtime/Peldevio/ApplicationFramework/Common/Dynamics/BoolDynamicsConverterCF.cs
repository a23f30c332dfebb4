/*
 * Turns a bound value into a bool by running it through the converter's expression and testing the
 * result. Outside design mode, and for design-time inputs that are neither strings nor bools, the
 * value is wrapped in a VariantValue and the Int of the expression result is compared with
 * TrueValue. In design mode, string and bool inputs instead return the expression result's Bool
 * directly. Any other target type, and any exception, gives false. The static constructor builds
 * two shared instances, each with an empty expression name and a TrueValue of 0 or 1.
 */
namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    using System;
    using System.Globalization;
    using Core.Controls.Api.Bindings.PropertyBinders;
    using Core.Component.Api.ComponentModel;

    using Interfaces;
    using Core.Controls.Api.Designer;

    [PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.BoolDynamicsConverterCFTypeConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    public class BoolDynamicsConverterCF : ConverterBaseCF, IValueConverterCF, IExpressionConverter, IExpressionName
    {
        //// ****************************************************************************
        //// Fields
        public static readonly BoolDynamicsConverterCF TrueValueZero;
        public static readonly BoolDynamicsConverterCF TrueValueOne;

        //// ****************************************************************************
        //// Constructors and Finalizers
        static BoolDynamicsConverterCF()
        {
            // These run once, when the class is first used. The instances are shared, so changing
            // TrueValue or the expression name on one of them changes it for every user.
            TrueValueZero = new BoolDynamicsConverterCF(String.Empty, 0);
            TrueValueOne = new BoolDynamicsConverterCF(String.Empty, 1);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoolDynamicsConverterCF"/> class.
        /// </summary>
        public BoolDynamicsConverterCF()
        {   
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoolDynamicsConverterCF"/> class.
        /// </summary>
        /// <param name="expressionName">
        /// The expression name.
        /// </param>
        /// <param name="trueValue">
        /// The true value.
        /// </param>
        public BoolDynamicsConverterCF(string expressionName, int trueValue)
            : base(expressionName)
        {
            TrueValue = trueValue;
        }

        //// ****************************************************************************
        //// Properties
        
        /// <summary>
        /// Gets or sets the raw expressions value which results in a true boolean value.
        /// </summary>
        public int TrueValue { get; set; }
        
        //// ****************************************************************************
        //// Methods		
        
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-bool target gets false rather than an error.
            if (targetType != typeof(bool))
            {
                return false;
            }

            var convertedValue = false;
            object resultValue;
            try
            {
                if (PeldevioDesignerProperties.IsInDesignMode)
                {
                    string stringValue = value as string;
                    if (stringValue != null)
                    {
                        // Boolean.Parse accepts true or false in any letter case. Other text
                        // throws and ends in the catch, which returns false.
                        convertedValue = Boolean.Parse(stringValue);
                        resultValue = ApplyExpressionForBool(convertedValue);
                        return (bool)resultValue;
                    }
                    if (value is bool)
                    {
                        convertedValue = System.Convert.ToBoolean(value);
                        return ApplyExpressionForBool(convertedValue);
                    }
                }

                var variant = value as VariantValue;
                // Example with TrueValue 1: an expression result whose Int is 1 gives true, and 0
                // or 2 gives false. A VariantValue input is passed on as it is.
                return ApplyExpression(variant ?? new VariantValue(value)).Int == TrueValue;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Called only in design mode, where the expression output is read as Bool instead of being
        /// compared with TrueValue.
        /// </summary>
        private bool ApplyExpressionForBool(bool boolValue)
        {
            return ApplyExpression(new VariantValue(boolValue)).Bool;
        }
        
        object IValueConverterCF.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }

        IValueConverterCF IExpressionConverter.Converter
        {
            get { return this; }
        }

        string IExpressionName.ExpressionName
        {
            get { return ExpressionName; }
            set { ExpressionName = value; }
        }
    }
}
