/*
 * Applies the inherited expression to a VariantValue and converts the result to the binding target
 * type, unwrapping a generic target to its first type argument first; values that are not
 * VariantValue pass through unchanged.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Data;

using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Interfaces;

using Core.Controls.Api.Mappings;

namespace Peldevio.ApplicationFramework.Common.Converters
{
	#region using

	#endregion

	[MappedCFType(typeof(VariantValueConverterCF))]
	public class VariantValueConverter : VariantValueConverterCF, IValueConverter
	{
		#region IValueConverter Members

		protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			VariantValue variantValue = value as VariantValue;

			if (variantValue == null)
				return value;

			VariantValue newValue = ApplyExpression(variantValue);

			// Convert.ChangeType cannot target Nullable<T>, so a Nullable<int> target becomes int
			// here.
			targetType = UnwrapGenericType(targetType);

			return System.Convert.ChangeType(newValue, targetType);
		}

		private static Type UnwrapGenericType(Type targetType)
		{
			if (!targetType.IsGenericType)
				return targetType;

			var arguments = targetType.GetGenericArguments();

			// For a type with several arguments, such as Dictionary<string,int>, only the first,
			// string, is used.
			if (arguments.Length < 1) return targetType;
			return arguments[0];
		}

		/// <summary>
		/// DebuggerStepThrough makes the debugger skip these forwarders and go straight into the
		/// protected methods.
		/// </summary>
		[DebuggerStepThrough]
		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return this.Convert(value, targetType, parameter, culture);
		}

		[DebuggerStepThrough]
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return this.ConvertBack(value, targetType, parameter, culture);
		}

		#endregion
	}
}
