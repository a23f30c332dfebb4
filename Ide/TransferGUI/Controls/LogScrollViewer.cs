/*
 * A scroll viewer carrying the index of the first exception log entry as a bindable property,
 * which defaults to -1.
 */
using System.Windows;
using System.Windows.Controls;

namespace TransferGUI.Controls
{
	public class LogScrollViewer : ScrollViewer

	{

		public int FirstExceptionIndex
		{
			get => (int)GetValue(FirstExceptionIndexProperty);
			set => SetValue(FirstExceptionIndexProperty, value);
		}


		public static readonly DependencyProperty FirstExceptionIndexProperty =
			DependencyProperty.Register("FirstExceptionIndex",
			                            typeof(int),
			                            typeof(LogScrollViewer),
			                            new UIPropertyMetadata(-1, OnExceptionIndexChanged));



		/// <summary>
		/// Writes the new value back to the property; WPF raises no change callback for an equal
		/// value, so this does not recurse.
		/// </summary>
		private static void OnExceptionIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)

		{
			((LogScrollViewer)d).FirstExceptionIndex = (int)e.NewValue;
        }
    }
}
