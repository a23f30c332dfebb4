using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace TransferGUI.Converters
{
	public partial class BorderClipConverter
	{
		/// <summary>
		/// Takes the border's actual width, actual height and corner radius and returns the rounded
		/// rectangle that clips its content; other values give no clip.
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values != null && values.Length == 3 && values[0] is double && values[1] is double && values[2] is CornerRadius)
			{
				double width = (double)values[0];
				double height = (double)values[1];
				if (width < double.Epsilon || height < double.Epsilon)
				{
					return Geometry.Empty;
				}

				CornerRadius radius = (CornerRadius)values[2];
				RectangleGeometry clip = new RectangleGeometry(new Rect(0, 0, width, height), radius.TopLeft, radius.TopLeft);
				clip.Freeze();
				return clip;
			}

			return DependencyProperty.UnsetValue;
		}
	}
}
