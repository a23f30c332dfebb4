/*
 * Decides whether a message-box button is shown. A WPF binding passes a MessageBoxButtons value,
 * and a button label comes in as the converter parameter. The converter returns Visible when that
 * label belongs to the chosen button set, otherwise Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.Messagebox
{
	/// <summary>
	/// Holds one label per button; the converter compares its parameter against these strings with
	/// ordinal, case-sensitive equality.
	/// </summary>
	public class MessageBoxFXTexts
	{
		string okText;
		string cancelText;
		string yesText;
		string noText;
		string ignoreText;
		string retryText;
		string abortText;

		public string OkText { get { return okText; } set { okText = value; } }
		public string CancelText { get { return cancelText; } set { cancelText = value; } }
		public string YesText { get { return yesText; } set { yesText = value; } }
		public string NoText { get { return noText; } set { noText = value; } }
		public string IgnoreText { get { return ignoreText; } set { ignoreText = value; } }
		public string RetryText { get { return retryText; } set { retryText = value; } }
		public string AbortText { get { return abortText; } set { abortText = value; } }
	}

	[ValueConversion(typeof(MessageBoxButtons), typeof(Visibility))]
	public class MessageBoxButtonsVisibilityConverter : IValueConverter
	{
		/// <summary>
		/// Unboxes value straight to MessageBoxButtons, so any other value throws. A parameter that
		/// is not a string becomes null through as. The method is virtual so a subclass can change
		/// the mapping, and the interface method routes through it.
		/// </summary>
		protected virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string strParam;
			// A new instance is built on every call, so the labels compared are the ones the type
			// holds right after construction.
			MessageBoxFXTexts mbTexts = new MessageBoxFXTexts();
			MessageBoxButtons msgButtons = (MessageBoxButtons)value;
			strParam = parameter as string;
			switch (msgButtons)
			{
				case MessageBoxButtons.OK:
					if (strParam == mbTexts.OkText)
						return Visibility.Visible;
					break;
				// Example: with OKCancel, a parameter equal to CancelText returns Visible, while
				// one equal only to YesText falls through to Collapsed.
				case MessageBoxButtons.OKCancel:
					if (strParam == mbTexts.OkText || strParam == mbTexts.CancelText)
						return Visibility.Visible;
					break;
				case MessageBoxButtons.AbortRetryIgnore:
					if (strParam == mbTexts.AbortText || strParam == mbTexts.RetryText || strParam == mbTexts.IgnoreText)
						return Visibility.Visible;
					break;
				case MessageBoxButtons.YesNoCancel:
					if (strParam == mbTexts.YesText || strParam == mbTexts.NoText || strParam == mbTexts.CancelText)
						return Visibility.Visible;
					break;
				case MessageBoxButtons.YesNo:
					if (strParam == mbTexts.YesText || strParam == mbTexts.NoText)
						return Visibility.Visible;
					break;
				case MessageBoxButtons.RetryCancel:
					if (strParam == mbTexts.RetryText || strParam == mbTexts.CancelText)
						return Visibility.Visible;
					break;
				default:
					break;
			}
			return Visibility.Collapsed;
		}

		object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return Convert(value, targetType, parameter, culture);
		}
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Visibility cannot be mapped back to a button set, so only one-way bindings are
			// supported.
			throw new NotImplementedException();
		}
	}
}
