/*
 * Adapts the inherited linear conversion to WPF binding and to cloning. The WPF Convert forwards
 * to the same Convert the base type offers, ConvertBack gives null, and each ILinearConverter
 * member reads or writes the inherited property of the same name. The interface, the binding and
 * direct property access therefore share one set of end points and coefficients. Clone builds a
 * fresh instance and copies the end points and expression name into it.
 */
using System;
using System.Windows;

using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;

using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    /// <summary>
    /// Converts a value into another by using a linear expression.
    /// </summary>
    [MappedCFType(typeof(LinearConverterCF))]
    [DynamicsConverter("Linear Converter", TypeName = "Peldevio.ApplicationFramework.Controls.Dynamics.LinearDynamicsEditor, ControlsIde", Description = "Converts values according to the linear equation.")]
    public class LinearConverter : LinearConverterCF, ILinearConverter, System.Windows.Data.IValueConverter, ICloneable
    {
        #region ICloneable
        /// <summary>
        /// Returns a clone.
        /// </summary>
        /// <returns>A clone.</returns>
        protected virtual object Clone()
        {
            // The four data and property end points and the expression name are copied; K and M
            // are not set directly on the clone.
            var clone = new LinearConverter();

            clone.StartDataValue = StartDataValue;
            clone.EndDataValue = EndDataValue;
            clone.StartPropertyValue = StartPropertyValue;
            clone.EndPropertyValue = EndPropertyValue;
            clone.ExpressionName = ExpressionName;
            return clone;
        }
        #endregion

        #region IValueConverter Members
        /// <summary>
        /// The WPF call hands its four arguments unchanged to a Convert this class does not declare
        /// itself, so bindings get the same result as any other caller of that conversion.
        /// </summary>
        object System.Windows.Data.IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.Convert(value, targetType, parameter, culture);
        }

        object System.Windows.Data.IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back always gives null, so a two-way binding writes null back to its
            // source.
            return null;
        }
        #endregion

        #region ILinearConverter Members
        /// <summary>
        /// Each member here only forwards to the inherited property of the same name, with no extra
        /// state or check, so an end point written through the interface is the same one Clone
        /// copies.
        /// </summary>
        double ILinearConverter.StartDataValue
        {
            get
            {
                return StartDataValue;
            }
            set
            {
                StartDataValue = value;
            }
        }

        double ILinearConverter.EndDataValue
        {
            get
            {
                return EndDataValue;
            }
            set
            {
                EndDataValue = value;
            }
        }

        double ILinearConverter.StartPropertyValue
        {
            get
            {
                return StartPropertyValue;
            }
            set
            {
                StartPropertyValue = value;
            }
        }

        double ILinearConverter.EndPropertyValue
        {
            get
            {
                return EndPropertyValue;
            }
            set
            {
                EndPropertyValue = value;
            }
        }

        /// <summary>
        /// K and M are writable through the interface as well. Clone does not copy them, so a clone
        /// keeps whatever values its own construction and its copied end points give it.
        /// </summary>
        double ILinearConverter.K
        {
            get
            {
                return K;
            }
            set
            {
                K = value;
            }
        }

        double ILinearConverter.M
        {
            get
            {
                return M;
            }
            set
            {
                M = value;
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// The explicit member calls the protected virtual Clone, so a subclass that overrides
        /// Clone also changes what ICloneable callers receive.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion
    }
}
