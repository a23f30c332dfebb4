/*
 * Turns a VariantValue into a TimeSpan of that many seconds after the optional expression. It is
 * registered with the designer as TimeSpanSeconds Converter. With only the implicit parameterless
 * constructor, the expression name is set through the property.
 */
using System;
using System.Globalization;
using Core.Controls.Api.Bindings.PropertyBinders;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
	[DynamicsConverter("TimeSpanSeconds Converter",
	TypeName = "Peldevio.ApplicationFramework.Controls.Dynamics.TimeSpanSecondsDynamicsEditor, ControlsIde",
	Description = "Converts the value to a new value matching the target type.")]
	public class TimeSpanSecondsConverterCF : ConverterBaseCF, IValueConverterCF, IExpressionConverter, IExpressionName
	{

		protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var variantValue = value as Interfaces.VariantValue;
			// Only VariantValue input is converted. Any other value, including null, gives
			// TimeSpan.Zero, and the target type is never consulted.
			if (variantValue != null)
			{
				variantValue = ApplyExpression(variantValue);

				// The integer reading of the value is used. For example, an Int of 90 becomes 1
				// minute 30 seconds.
				return TimeSpan.FromSeconds(variantValue.Int);
			}

			return TimeSpan.Zero;
		}

		#region Implementation of IValueConverterCF

		object IValueConverterCF.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Convert(value, targetType, parameter, culture);
		}

		#endregion

		#region Implementation of IExpressionConverter

		IValueConverterCF IExpressionConverter.Converter
		{
			get { return this; }
		}

		string IExpressionName.ExpressionName
		{
			get { return ExpressionName; }
			set { ExpressionName = value; }
		}

		#endregion
	}
}
