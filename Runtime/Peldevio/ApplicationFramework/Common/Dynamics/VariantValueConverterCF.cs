/*
 * Pass-through converter that applies the optional expression to VariantValue inputs and returns
 * every other value unchanged. A request for a VariantValue array with non-array input gets an
 * empty array. ConvertBack returns its input as is. Default is a shared instance that starts with
 * no expression name.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Bindings.PropertyBinders;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
	[PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.VariantValueConverterCFTypeConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
	public class VariantValueConverterCF : ConverterBaseCF, IValueConverterCF, IExpressionConverter, IExpressionName
	{
		public static readonly VariantValueConverterCF Default;

		static VariantValueConverterCF()
		{
			Default = new VariantValueConverterCF();
		}

		public VariantValueConverterCF()
		{
		}

		public VariantValueConverterCF(string expressionName) :
			base(expressionName)
		{
		}

		protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A non-array value gives an empty array. A real array falls through, and because it
			// is not a single VariantValue it is returned as is.
			if (targetType == typeof(Interfaces.VariantValue[]))
			{
				var values = value as Interfaces.VariantValue[];
				if (values == null)
					return new Interfaces.VariantValue[0];
			}

			var variantValue = value as Interfaces.VariantValue;
			if (variantValue == null)
			{
				return value;
			}

			// Only single VariantValue instances reach the expression.
			return ApplyExpression(variantValue);
		}

		protected virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}

		#region Implementation of IValueConverterCF

		/// <summary>
		/// DebuggerStepThrough keeps the debugger from stopping inside this forwarding wrapper.
		/// </summary>
		[DebuggerStepThrough]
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
