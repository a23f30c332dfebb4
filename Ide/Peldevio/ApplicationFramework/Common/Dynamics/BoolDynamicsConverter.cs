using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Core.Controls.Api.Bindings.PropertyBinders;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    /// <summary>
    /// Converts 0 to false and all other values to true.
    /// </summary>
    [DynamicsConverter("Bool Converter", Description = "Converts 0 to false and all other values to true.", TypeName = "Peldevio.ApplicationFramework.Controls.Dynamics.BoolDynamicsEditor, ControlsIde")]
    [MappedCFType(typeof(BoolDynamicsConverterCF))]
    public class BoolDynamicsConverter : ConverterBaseCF, IValueConverter, IValueConverterCF, IExpressionConverter, IExpressionName, ICloneable
    {
        private IValueConverterCF converter;
        private bool defaultValue;
        private int legacyTrueValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoolDynamicsConverter"/> class.
        /// </summary>
        public BoolDynamicsConverter()
        {
            // New instances default to true and use a TrueValue of 1.
            this.defaultValue = true;
            this.TrueValue = 1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoolDynamicsConverter"/> class.
        /// </summary>
        /// <param name="converterKeyName">Unique name used to map to platform specific implementation.</param>
        /// <param name="defaultValue">Indicated the default value for the converter. This value is used in the WPF designer.</param>
        public BoolDynamicsConverter(string converterKeyName, bool defaultValue)
            : this()
        {
            // Chains to the parameterless constructor so TrueValue is still set to 1;
            // converterKeyName is not stored.
            this.defaultValue = defaultValue;
        }

        /// <summary>
        /// Gets or sets the default value that will be returned.
        /// </summary>
        public bool DefaultValue
        {
            get
            {
                return this.defaultValue;
            }

            set
            {
                this.defaultValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the value that 'true' was before 6.5. Setting this changes the legacy compatibility mode of the converter,
        /// essentialy changing 'true' value for backwards compatibility.
        /// </summary>
        public int TrueValue
        {
            get
            {
                return this.legacyTrueValue;
            }

            set
            {
                this.legacyTrueValue = value;
            }
        }

        private IValueConverterCF CfConverter
        {
            get
            {
                if (this.converter == null)
                {
                    // Created on first use and cached; an ExpressionName set after that point is
                    // not copied to the cached converter.
                    this.converter = new BoolDynamicsConverterCF { ExpressionName = this.ExpressionName };
                }

                return this.converter;
            }
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value.</returns>
        protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // In design mode the bound value is ignored and defaultValue is converted instead, so
            // the designer shows a fixed state.
            return this.ConvertCF(PeldevioDesignerProperties.IsInDesignMode ? this.defaultValue : value, targetType, parameter, culture);
        }

        private object ConvertCF(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var converter = (BoolDynamicsConverterCF)this.CfConverter;
            var trueValue = this.TrueValue;
            // TrueValue is pushed to the shared converter on every call, so a change to TrueValue
            // applies on the next conversion.
            converter.TrueValue = trueValue;
            switch (targetType == typeof(Visibility))
            {
                case true:

                    // legacy - Visible = true.
                    return (bool)this.CfConverter.Convert(value, typeof(bool), parameter, culture) ? Visibility.Visible : Visibility.Hidden;
                default:
                    return this.CfConverter.Convert(value, targetType, parameter, culture);
            }
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value.</returns>
        protected virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back always yields false, whatever the target value.
            return false;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        protected virtual object Clone()
        {
            // Shallow copy: the clone shares the cached converter instance with the original until
            // one of them replaces it.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>A converted value.</returns>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(value, targetType, parameter, culture);
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>A converted value.</returns>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.ConvertBack(value, targetType, parameter, culture);
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>A converted value.</returns>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        [DebuggerStepThrough]
        object IValueConverterCF.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(value, targetType, parameter, culture);
        }

        IValueConverterCF IExpressionConverter.Converter
        {
            get
            {
                // The converter for expressions is this instance, so design-mode and Visibility
                // handling also apply there.
                return this;
            }
        }

        string IExpressionName.ExpressionName
        {
            get
            {
                return this.ExpressionName;
            }

            set
            {
                this.ExpressionName = value;
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
