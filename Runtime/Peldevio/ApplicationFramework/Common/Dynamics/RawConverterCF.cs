/*
 * Runs a bound value through the optional expression, then converts it to the requested target
 * type with SimpleTypeHelper. The attributes register it with the designer as Raw Converter and
 * name its editor and type converter by assembly-qualified type name. A shared Default instance is
 * built in the static constructor and starts with no expression name, so it only does the type
 * conversion until a name is assigned.
 */
using System;
using System.Globalization;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Bindings.PropertyBinders;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
	[PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.RawConverterCFTypeConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
	[DynamicsConverter("Raw Converter",
		TypeName = "Peldevio.ApplicationFramework.Controls.Dynamics.RawDynamicsEditor, ControlsIde",
		Description = "Converts the value to a new value matching the target type.")]
	public class RawConverterCF : ConverterBaseCF, IValueConverterCF, IExpressionConverter, IExpressionName
	{
		public static readonly RawConverterCF Default;

		static RawConverterCF()
		{
			Default = new RawConverterCF();
		}

		public RawConverterCF()
		{
		}

		public RawConverterCF(string expressionName) :
			base(expressionName)
		{
		}

		protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Anything that is not already a VariantValue is wrapped. Null becomes an empty string
			// first, so the expression and the conversion always receive a value.
			var variantValue = value as Interfaces.VariantValue;
			if (variantValue == null)
			{
				variantValue = new Interfaces.VariantValue(value == null ? string.Empty : value);
			}

			variantValue = ApplyExpression(variantValue);

			return SimpleTypeHelper.Convert(variantValue, targetType);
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
