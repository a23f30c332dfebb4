using System;
using System.ComponentModel;
using System.Windows.Media;

using log4net;

using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;

using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Controls.Api.Bindings.PropertyBinders;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    /// <summary>
    /// Converts a value into a color.
    /// </summary>
    [MappedCFType(typeof(BrushDynamicsConverterCF))]
    [DynamicsConverter("Color Interval Converter", TypeName = "Peldevio.ApplicationFramework.Controls.Dynamics.ColorDynamicsEditor, ControlsIde", Description = "Converts value intervals to specified colors.")]
    public class BrushDynamicsConverter : ConverterBaseCF, System.Windows.Data.IValueConverter, Core.Controls.Api.Bindings.PropertyBinders.IValueConverterCF, IExpressionConverter, IExpressionName, ICloneable
    {
        #region Fields
        /// <summary>
        /// The WPF-side converter keeps no intervals of its own; every interval and the default
        /// brush live in this wrapped instance, so both the WPF and the CF interfaces see the same
        /// mapping.
        /// </summary>
        private readonly BrushDynamicsConverterCF brushDynamicsConverterCF;
        #endregion

        #region BrushIntervalMapper
        /// <summary>
        /// Gets or sets the color interval mapper which maps intervals to brushes.
        /// </summary>
        public BrushCFIntervalMapper BrushIntervalMapper
        {
            get
            {
                // Reads straight through to the wrapped converter, so a mapper set here is the one
                // Convert uses.
                return brushDynamicsConverterCF.BrushIntervalMapper;
            }

            set
            {
                brushDynamicsConverterCF.BrushIntervalMapper = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public BrushDynamicsConverter()
        {
            this.brushDynamicsConverterCF = new BrushDynamicsConverterCF();
        }
        #endregion

        #region IValueConverter Members
        /// <summary>
        /// Converts the specified value to a state interval based on 
        /// the intervals in the <see cref="BrushIntervalMapper"/>.
        /// </summary>
        /// <param name="value">The data value to be used for mapping.</param>
        /// <param name="targetType">The state interval type.</param>
        /// <param name="parameter">An optional converter parameter.</param>
        /// <param name="culture">The current culture info.</param>
        /// <returns>The converted data value.</returns>
        protected virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BrushCF brushCF = null;
            // A null input yields null, even in the designer, where the default colour would
            // otherwise be shown.
            if (value == null)
            {
                return null;
            }

            // In the designer the default value is displayed
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                // Design mode skips the expression and the interval lookup, so the designer always
                // shows the default colour whatever value is bound.
                return BrushConverterHelper.ConvertFromBrushCF(BrushIntervalMapper.DefaultValue);
            }

            // Values that are not already a VariantValue are wrapped so the expression and the
            // Double conversion work on any input type.
            var variantValue = value as VariantValue;
            if (variantValue == null)
            {
                variantValue = new VariantValue(value);
            }

            // The expression is applied before the lookup, so intervals are matched against the
            // expression's result, not the raw value.
            variantValue = ApplyExpression(variantValue);

            var doubleValue = variantValue.Double;
            // When no interval matches and GetValue reports failure, null is returned rather than
            // a brush.
            if (!BrushIntervalMapper.GetValue(doubleValue, out brushCF))
            {
                return null;
            }

            // A matching interval may still carry a null brush; that also gives null.
            if (brushCF != null)
            {
                return BrushConverterHelper.ConvertFromBrushCF(brushCF);
            }

            return null;
        }

        /// <summary>
        /// This method does not do anything in this implementation.
        /// </summary>
        /// <param name="value">The data value to convert.</param>
        /// <param name="targetType">The state interval type.</param>
        /// <param name="parameter">An optional converter parameter.</param>
        /// <param name="culture">The current culture info.</param>
        /// <returns>The converted state interval value.</returns>
        protected virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// Returns a clone.
        /// </summary>
        /// <returns>A clone.</returns>
        protected virtual object Clone()
        {
            // The intervals are added one by one to the fresh mapper, so the clone holds its own
            // interval objects while the brush values themselves are shared with this instance.
            var clone = new BrushDynamicsConverter();

            foreach (var interval in BrushIntervalMapper.Intervals)
            {
                clone.BrushIntervalMapper.AddInterval(interval.Start, interval.End, interval.Value);
            }

            // The default brush is copied after the intervals; the expression name is carried
            // over to the clone.
            clone.BrushIntervalMapper.DefaultValue = BrushIntervalMapper.DefaultValue;
            clone.ExpressionName = ExpressionName;
            return clone;
        }
        #endregion

        #region IValueConverter Members
        object System.Windows.Data.IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.Convert(value, targetType, parameter, culture);
        }

        object System.Windows.Data.IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.ConvertBack(value, targetType, parameter, culture);
        }
        #endregion

        #region IValueConverterCF Members
        /// <summary>
        /// Lets the debugger step over this pass-through during runtime binding.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        object Core.Controls.Api.Bindings.PropertyBinders.IValueConverterCF.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.Convert(value, targetType, parameter, culture);
        }
        #endregion

        #region Explicit Interface Implementations
        Core.Controls.Api.Bindings.PropertyBinders.IValueConverterCF IExpressionConverter.Converter
        {
            get
            {
                return this;
            }
        }

        string IExpressionName.ExpressionName
        {
            get
            {
                return ExpressionName;
            }

            set
            {
                ExpressionName = value;
            }
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion
    }
}
