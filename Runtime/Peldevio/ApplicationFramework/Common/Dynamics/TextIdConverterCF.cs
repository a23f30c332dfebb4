/*
 * Treats the bound value as a numeric text ID and returns the translated text from the
 * multi-language service. The service is looked up lazily in the service container and cached in a
 * static field. That field is shared by every instance, including the static Default. Null input
 * gives null.
 */
using System;
using System.Globalization;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Bindings.PropertyBinders;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
	[PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.TextIdConverterCFTypeConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
	public class TextIdConverterCF : ConverterBaseCF, IValueConverterCF, IExpressionConverter, IExpressionName
	{
		public static readonly TextIdConverterCF Default;

		private static IMultiLanguageServiceCF _translator;
		static TextIdConverterCF()
		{
			Default = new TextIdConverterCF();
		}

		public TextIdConverterCF()
		{
		}

		public TextIdConverterCF(string expressionName) :
			base(expressionName)
		{
		}

		private static IMultiLanguageServiceCF Translator
		{
			get
			{
				// A null lookup result is not cached, so the lookup is repeated on the next
				// access.
				if (_translator == null)
					_translator = ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceCF>();

				return _translator;
			}
		}

		protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;

			try
			{
				// Convert.ToUInt32 throws OverflowException for inputs outside the UInt32 range,
				// such as -1 or 5000000000, and those give an empty string. Other failures, such
				// as a non-numeric string, are not caught here.
				return Translator.GetTextFromTextID(System.Convert.ToUInt32(value), false, string.Empty);
			}
			catch (OverflowException)
			{
				return string.Empty;
			}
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
