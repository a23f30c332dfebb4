/*
 * Maps a number linearly from a data range onto a property range. The value first goes through the
 * base class expression and is read as a double. It is then clamped to the range ends and scaled
 * as K * (x - StartDataValue) + M. K and M are alternative views over the four range properties
 * and are marked Hidden for designer serialization. M is StartPropertyValue itself. Setting K
 * changes EndPropertyValue.
 */
using System;
using System.Globalization;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Bindings.PropertyBinders;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
	public class LinearConverterCF : ConverterBaseCF, IValueConverterCF, IExpressionConverter, IExpressionName
	{
		private double _startDataValue;
		private double _endDataValue;
		private double _startPropertyValue;
		private double _endPropertyValue;

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public double K
		{
			get
			{
				// Slope of the mapping. A zero-width data range gives 0 instead of a division by
				// zero. For example, data 0..10 mapped to property 0..100 gives K = 10.
				double deltaValue = (EndDataValue - StartDataValue);
				return deltaValue == 0 ? 0 : (EndPropertyValue - StartPropertyValue) / deltaValue;
			}

			set
			{
				// Keeps the data range and start property value and solves for the end property
				// value. For example, K = 2 with data 0..10 and M = 5 sets EndPropertyValue to 2 *
				// 10 + 5 = 25.
				EndPropertyValue = value * (EndDataValue - StartDataValue) + StartPropertyValue;
			}
		}

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public double M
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

		public double StartDataValue
		{
			get
			{
				return _startDataValue;
			}
			set
			{
				_startDataValue = value;
			}
		}

		public double EndDataValue
		{
			get
			{
				return _endDataValue;
			}
			set
			{
				_endDataValue = value;
			}
		}

		public double StartPropertyValue
		{
			get
			{
				return _startPropertyValue;
			}
			set
			{
				_startPropertyValue = value;
			}
		}

		public double EndPropertyValue
		{
			get
			{
				return _endPropertyValue;
			}
			set
			{
				_endPropertyValue = value;
			}
		}

		protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null input returns null before any expression is applied.
			if (value == null)
				return null;

			// Values that are not already a VariantValue are wrapped, so the expression and the
			// Double read work the same for every input.
			var variantValue = value as Interfaces.VariantValue ?? new Interfaces.VariantValue(value);
			variantValue = ApplyExpression(variantValue);

			return Interfaces.SimpleTypeHelper.Convert(new Interfaces.VariantValue(ApplyLinearConversion(variantValue.Double)), targetType);
		}

		private double ApplyLinearConversion(double expressionValue)
		{
			var deltaX = expressionValue - _startDataValue;

			// Values below the range clamp to StartPropertyValue and values above it to
			// EndPropertyValue. With data 0..10 mapped to 0..100, an input of 15 gives 100 and an
			// input of 4 gives 10 * 4 + 0 = 40.
			if (expressionValue < _startDataValue)
				return _startPropertyValue;

			if (expressionValue > _endDataValue)
				return _endPropertyValue;

			// A NaN slope, which can arise from NaN range values, falls back to the start property
			// value.
			return double.IsNaN(K) ? M : K * deltaX + M;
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
