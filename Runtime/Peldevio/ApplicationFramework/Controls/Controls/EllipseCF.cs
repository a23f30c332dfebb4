/*
 * Paints an ellipse shape: the fill first, then an outline inset by half the stroke thickness so
 * that the pen stays within the control's bounds.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	public class EllipseCF : ShapeCF
	{
		#region Override Rendering stack

		public override void OnPaint(OffscreenGraphics offscreenGraphics)
		{
			if (!Visible)
				return;


			base.OnPaint(offscreenGraphics);

			DrawEllipse(offscreenGraphics);
		}

		#endregion

		#region Private methods

		private void DrawEllipse(OffscreenGraphics offscreenGraphics)
		{
			FillInside(offscreenGraphics);

			// A stroke thickness of zero or less leaves only the fill.
			if (StrokeThickness <= 0)
				return;

			// Stroke 1 gives a rectangle at Left with width Width - 1. Stroke 4 gives Left + 2
			// with width Width - 5. Stroke 3 gives Left + 1 with width Width - 4, because of
			// integer division.
			int strokeThicknessOffset = StrokeThickness == 1 ? 0 : -1;
			offscreenGraphics.DrawEllipse(offscreenGraphics.CreateColorPen(Stroke_, StrokeThickness), Left + StrokeThickness / 2, Top + StrokeThickness / 2, Width - StrokeThickness + strokeThicknessOffset, Height - StrokeThickness + strokeThicknessOffset);
		}

		private void FillInside(OffscreenGraphics offscreenGraphics)
		{
			if (Fill == null)
				return;

			if (Transparent)
				return;

			if (Fill.FillDirection == FillDirection.NONE)
			{
				// A solid fill uses the same inset rectangle as the outline, while the gradient
				// below fills the full bounds.
				int strokeThicknessOffset = StrokeThickness == 1 ? 0 : -1;
				offscreenGraphics.FillEllipse(offscreenGraphics.CreateSolidBrush(Fill.StartColor), Left + StrokeThickness / 2, Top + StrokeThickness / 2, Width - StrokeThickness + strokeThicknessOffset, Height - StrokeThickness + strokeThicknessOffset);
				return;
			}

			offscreenGraphics.FillEllipse(Left, Top, Width, Height, Fill.StartColor, Fill.EndColor, Fill.FillDirection);
		}

		#endregion
	}
}
