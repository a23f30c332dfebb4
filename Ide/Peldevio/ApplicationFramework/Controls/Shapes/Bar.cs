using System.Windows;
using Peldevio.ApplicationFramework.Common.Logic;

namespace Peldevio.ApplicationFramework.Controls.Shapes
{
	/// <summary>
	/// An <see cref="Indicator"/>-control to indicator data as a bar e.g. for battery-warning (loading/emptying).
	/// </summary>
	public class Bar : LinearIndicator
	{
		/// <summary>
		/// Creates a new instance of a <see cref="Bar"/>-instance.
		/// </summary>
		public Bar()
		{
		}

		/// <summary>
		/// Represents logic that is called if the value of the <see cref="Indicator"/>-control has been changed.
		/// </summary>
		protected override void ValueChanged()
		{
			var content = Content as FrameworkElement;
			if (content == null)
			{
				return;
			}

			// Forces a layout pass so ActualWidth and ActualHeight are current before they are
			// used as the full bar length.
			UpdateLayout();

			double maxLength = ActualWidth;

			if (Orientation == System.Windows.Controls.Orientation.Vertical)
			{
				maxLength = ActualHeight;
			}

			double valueWidth = Maximum - Minimum;

			// With Minimum equal to Maximum this is a division by zero; a positive length then
			// gives infinity and the resize below is skipped. For a 200 pixel bar with range 0 to
			// 8 this is 25 pixels per unit.
			double pixelPerValue = maxLength / valueWidth;

			double actualWidth = Value - Minimum;

			// Values below Minimum give an empty bar; values above Maximum are not clamped and
			// make the content longer than the control.
			if (actualWidth < 0.0)
			{
				actualWidth = 0.0;
			}

			if ((double.IsInfinity(pixelPerValue)) == false && (pixelPerValue < 0.0) == false)
			{
				if (Orientation == System.Windows.Controls.Orientation.Horizontal)
				{
					content.Width = pixelPerValue*actualWidth;
				}
				else
				{
					double height = pixelPerValue*actualWidth;
					content.Height = height;
				}
			}
		}
	}
}
