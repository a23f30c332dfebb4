using System.Globalization;
using System.Windows.Data;

using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Converters
{
	#region using

	using System;

	using Peldevio.ApplicationFramework.Common.Dynamics;

	using Core.Controls.Api.Designer;

	#endregion

	/// <summary>
	/// a ToString converter. Works like the default mechanism but with the option to
	/// override ToString() exactly like in TypeConverters.
	/// </summary>
	public class ValueToTextConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Members

		/// <summary>
		/// converter for value to text conversion
		/// </summary>
		/// <param name="values">value, Mapper, Format</param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// The binding must supply at least three values. Fewer throw here, before the
			// catch-all below can turn the error into text.
			if (values.Length < 3)
				throw new ArgumentException();

			try
			{
				string text = values[2] as string;

				var mapper = values[1] as StringIntervalMapper;

				// In design mode the bound value is ignored, and the mapper default or the format
				// text is shown instead.
				if (PeldevioDesignerProperties.IsInDesignMode)
					return mapper != null ? mapper.DefaultValue : text;
				
				object value = values[0];

				// With no mapper or no intervals, the text comes from ValueToString, which by
				// default returns the format text.
				if (mapper == null || mapper.Intervals.Count <= 0)
					return ValueToString(value, text);

				// A null value gets the default text because there is nothing to match against the
				// intervals.
				if (value == null)
					return mapper.DefaultValue;

				try
				{
					double doubleValue = System.Convert.ToDouble(value);

					string customText;
					if (mapper.GetValue(doubleValue, out customText))
						return customText;
					
					return mapper.DefaultValue;
				}
				catch (InvalidCastException)
				{
					// value is not a numeric value so simply return the default value
					return mapper.DefaultValue;
				}				
			}
			catch (Exception)
			{
				// Any other failure is shown as the conversion error text rather than breaking the
				// binding.
				return Texts.ConversionError;				
			}			
		}

		/// <summary>
		/// back converter, not implemented
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetTypes"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			return this.Convert(values, targetType, parameter, culture);
		}

		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return this.ConvertBack(value, targetTypes, parameter, culture);
		}

		#endregion

		/// <summary>
		/// this method is overridden in engineering to convert values to a users choice of
		/// representation, for example PropertyPaths.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="text"></param>
		/// <returns></returns>
		protected virtual object ValueToString(object value, string text)
		{
			return text;
		}
	}
}
