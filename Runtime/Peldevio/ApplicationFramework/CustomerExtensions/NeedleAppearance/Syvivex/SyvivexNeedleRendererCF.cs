/*
 * Draws circular-meter needles as line art on an OffscreenGraphics surface, choosing the routine
 * by needle name. DrawNeedle sends "NeedleShape29" to DrawCorkScrew and "NeedleShape30" to
 * DrawCompositeNeedle, which builds one needle from nine pieces painted in a fixed sequence. Each
 * piece lays out its vertices in a local frame as fractions of circular.Width, passes each vertex
 * through GetRotatedPoint with the value read from FilterLowPass, then shifts the whole array with
 * ApplyOffsetOnPoints before drawing. Strokes use the meter's LighterPen throughout, except one
 * holder edge drawn with DarkerPen, and the triangular holder is the only filled piece.
 */
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.Common;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.Syvivex
{
	public partial class SyvivexNeedleRendererCF : CustomerSpecificNeedleRendererCF
	{
		/// <summary>
		/// Being static, this can be read without an instance. It is an iterator that yields the
		/// single name "NeedleShape29" and runs again on each enumeration.
		/// </summary>
		public static IEnumerable<String> SupportedNeedleNames
		{
			get
			{
				yield return "NeedleShape29";
			}
		}

		/// <summary>
		/// Hands the base class the same sequence as SupportedNeedleNames, so the instance and
		/// static views come from one list.
		/// </summary>
		protected override IEnumerable<string> SupportedNeedleTypes
		{
			get { return SupportedNeedleNames; }
		}

		/// <summary>
		/// Dispatches by exact, case-sensitive name comparison. The graphics surface and meter info
		/// are passed through unchanged to the chosen routine.
		/// </summary>
		protected override void DrawNeedle(String needleName, OffscreenGraphics graphics, ICircularMeterInfo info)
		{

			// Besides the one name that SupportedNeedleNames yields, the switch also handles
			// "NeedleShape30". Any other name, including null, reaches the default case and draws
			// nothing.
			switch (needleName)
			{
				case "NeedleShape29":
					DrawCorkScrew(graphics, info);
					break;
				case "NeedleShape30":
					DrawCompositeNeedle(graphics, info);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Builds the composite needle by calling nine piece routines with the same angle value and
		/// scale. Pieces share exact vertices with one another, such as the fins meeting
		/// DrawNeedle5's outline, because each piece computes those vertices from the same
		/// coefficients.
		/// </summary>
		private void DrawCompositeNeedle(OffscreenGraphics g, ICircularMeterInfo circular)
		{
			// The value read from FilterLowPass is passed unchanged as the second argument of
			// every GetRotatedPoint call in the pieces below.
			double actualWidth = circular.FilterLowPass;
			// Serves as the divisor for every coefficient, so with 100 each coefficient is a
			// percentage of circular.Width. For example, Width 200 with coefficient 24 gives
			// 200*24/100 = 48 pixels from the pivot.
			int damping = 100;
			
			// Pieces paint in this sequence, so a later piece covers an earlier one wherever they
			// overlap. The filled holder triangle comes second, which puts it over DrawNeedle5 but
			// under every outline drawn after it.
			DrawNeedle5(g, actualWidth, damping, circular);
			DrawNeedleRectangledArrowHolder(g, actualWidth, damping, circular);
			DrawNeedle4(g, actualWidth, damping, circular);
			DrawNeedle7(g, actualWidth, damping, circular);
			DrawNeedle2(g, actualWidth, damping, circular);
			DrawNeedle1(g, actualWidth, damping, circular);
			DrawNeedle8(g, actualWidth, damping, circular);
			DrawNeedle6(g, actualWidth, damping, circular);
			DrawNeedle3(g, actualWidth, damping, circular);
		}
		/// <summary>
		/// Draws the main body outline. Its 23 vertices are symmetric about the X axis: points 0–10
		/// lie at negative Y, point 11 sits on the axis at (29%, 0), and points 12–22 repeat the
		/// upper half with Y negated in reverse order.
		/// </summary>
		private void DrawNeedle5(OffscreenGraphics g, double actualWidth, int damping, ICircularMeterInfo circular)
		{
			Point[] points = new Point[23];
			
			// The minus sign is applied after the division and truncation, so mirrored coordinates
			// have exactly equal magnitudes. For example, points 4 and 5 come out as (-8, -18) and
			// (8, -18) at Width 200.
			points[0] = GetRotatedPoint(new Point((int)(-((circular.Width)*(24)/damping)),(int)(-((circular.Width)*(4)/damping))), actualWidth);
			// Dividing by damping*4 gives quarter-percent resolution: 89/400 is 22.25%, so Width
			// 200 yields 44.5, which truncates to 44.
			points[1] = GetRotatedPoint(new Point((int)(-((circular.Width)*(89)/(damping*4))),(int)(-((circular.Width)*(5)/damping))), actualWidth);
			points[2] = GetRotatedPoint(new Point((int)(-((circular.Width)*(16)/damping)),(int)(-((circular.Width)*(6)/damping))), actualWidth);
			points[3] = GetRotatedPoint(new Point((int)(-((circular.Width)*(14)/damping)),(int)(-((circular.Width)*(7)/damping))), actualWidth);
			points[4] = GetRotatedPoint(new Point((int)(-((circular.Width)*(4)/damping)),(int)(-((circular.Width)*(9)/damping))), actualWidth);
			points[5] = GetRotatedPoint(new Point((int)((circular.Width)*(4)/damping),(int)(-((circular.Width)*(9)/damping))), actualWidth);
			points[6] = GetRotatedPoint(new Point((int)((circular.Width)*(12)/damping),(int)(-((circular.Width)*(8)/damping))), actualWidth);
			points[7] = GetRotatedPoint(new Point((int)((circular.Width)*(18)/damping),(int)(-((circular.Width)*(7)/damping))), actualWidth);
			points[8] = GetRotatedPoint(new Point((int)((circular.Width)*(21)/damping),(int)(-((circular.Width)*(6)/damping))), actualWidth);
			points[9] = GetRotatedPoint(new Point((int)((circular.Width)*(27)/damping),(int)(-((circular.Width)*(3)/damping))), actualWidth);
			points[10] = GetRotatedPoint(new Point((int)((circular.Width)*(28)/damping),(int)(-((circular.Width)*(2)/damping))), actualWidth);
			points[11] = GetRotatedPoint(new Point((int)((circular.Width)*(29)/damping),(int)(0)), actualWidth);
			points[12] = GetRotatedPoint(new Point((int)((circular.Width)*(28)/damping),(int)((circular.Width)*(2)/damping)), actualWidth);
			points[13] = GetRotatedPoint(new Point((int)((circular.Width)*(27)/damping),(int)((circular.Width)*(3)/damping)), actualWidth);
			points[14] = GetRotatedPoint(new Point((int)((circular.Width)*(21)/damping),(int)((circular.Width)*(6)/damping)), actualWidth);
			points[15] = GetRotatedPoint(new Point((int)((circular.Width)*(18)/damping),(int)((circular.Width)*(7)/damping)), actualWidth);
			points[16] = GetRotatedPoint(new Point((int)((circular.Width)*(12)/damping),(int)((circular.Width)*(8)/damping)), actualWidth);
			points[17] = GetRotatedPoint(new Point((int)((circular.Width)*(4)/damping),(int)((circular.Width)*(9)/damping)), actualWidth);
			points[18] = GetRotatedPoint(new Point((int)(-((circular.Width)*(4)/damping)),(int)((circular.Width)*(9)/damping)), actualWidth);
			points[19] = GetRotatedPoint(new Point((int)(-((circular.Width)*(14)/damping)),(int)((circular.Width)*(7)/damping)), actualWidth);
			points[20] = GetRotatedPoint(new Point((int)(-((circular.Width)*(16)/damping)),(int)((circular.Width)*(6)/damping)), actualWidth);
			// Dividing by damping*2 gives 23.5%, so Width 200 yields exactly 47. This is close to,
			// but not the same as, the 22.25% used by its upper counterpart, point 1.
			points[21] = GetRotatedPoint(new Point((int)(-((circular.Width)*(47)/(damping*2))),(int)((circular.Width)*(5)/damping)), actualWidth);
			points[22] = GetRotatedPoint(new Point((int)(-((circular.Width)*(24)/damping)),(int)((circular.Width)*(4)/damping)), actualWidth);
			
			// The return value is not used, so the drawing below depends on this call updating the
			// array elements in place from the meter's Width, Height, Left and Top.
			ApplyOffsetOnPoints(points, circular.Width, circular.Height, circular.Left, circular.Top);
			
			// The outline is not one continuous loop. Segments 1–2, 8–9, 13–14 and 20–21 are never
			// drawn, which leaves open gaps in the body.
			g.DrawLine(circular.LighterPen, points[0].X, points[0].Y, points[1].X, points[1].Y);
			g.DrawLine(circular.LighterPen, points[2].X, points[2].Y, points[3].X, points[3].Y);
			g.DrawLine(circular.LighterPen, points[3].X, points[3].Y, points[4].X, points[4].Y);
			g.DrawLine(circular.LighterPen, points[4].X, points[4].Y, points[5].X, points[5].Y);
			g.DrawLine(circular.LighterPen, points[5].X, points[5].Y, points[6].X, points[6].Y);
			g.DrawLine(circular.LighterPen, points[6].X, points[6].Y, points[7].X, points[7].Y);
			g.DrawLine(circular.LighterPen, points[7].X, points[7].Y, points[8].X, points[8].Y);
			// Points 9 through 13 form a closed five-sided loop at the front of the body; the
			// segment from 13 back to 9 closes it.
			g.DrawLine(circular.LighterPen, points[9].X, points[9].Y, points[10].X, points[10].Y);
			g.DrawLine(circular.LighterPen, points[10].X, points[10].Y, points[11].X, points[11].Y);
			g.DrawLine(circular.LighterPen, points[11].X, points[11].Y, points[12].X, points[12].Y);
			g.DrawLine(circular.LighterPen, points[12].X, points[12].Y, points[13].X, points[13].Y);
			g.DrawLine(circular.LighterPen, points[13].X, points[13].Y, points[9].X, points[9].Y);
			g.DrawLine(circular.LighterPen, points[14].X, points[14].Y, points[15].X, points[15].Y);
			g.DrawLine(circular.LighterPen, points[15].X, points[15].Y, points[16].X, points[16].Y);
			g.DrawLine(circular.LighterPen, points[16].X, points[16].Y, points[17].X, points[17].Y);
			g.DrawLine(circular.LighterPen, points[17].X, points[17].Y, points[18].X, points[18].Y);
			g.DrawLine(circular.LighterPen, points[18].X, points[18].Y, points[19].X, points[19].Y);
			g.DrawLine(circular.LighterPen, points[19].X, points[19].Y, points[20].X, points[20].Y);
			g.DrawLine(circular.LighterPen, points[21].X, points[21].Y, points[22].X, points[22].Y);
			g.DrawLine(circular.LighterPen, points[22].X, points[22].Y, points[0].X, points[0].Y);
			g.DrawLine(circular.LighterPen, points[0].X, points[0].Y, points[1].X, points[1].Y);
			// These two segments are vertical cross bars at x = -14% and x = 18%. The ends of the
			// rear bar, (-14, ±7), are also where DrawNeedle1 and DrawNeedle2 start.
			g.DrawLine(circular.LighterPen, points[3].X, points[3].Y, points[19].X, points[19].Y);
			g.DrawLine(circular.LighterPen, points[7].X, points[7].Y, points[15].X, points[15].Y);
		}
		/// <summary>
		/// Draws a closed fin below the axis (positive Y) near the front. It starts at (21, 6), the
		/// same spot as DrawNeedle5's points[14], peaks at (24, 18), and returns to (26, 2).
		/// </summary>
		private void DrawNeedle7(OffscreenGraphics g, double actualWidth, int damping, ICircularMeterInfo circular)
		{
			Point[] points = new Point[7];
			
			points[0] = GetRotatedPoint(new Point((int)((circular.Width)*(21)/damping),(int)((circular.Width)*(6)/damping)), actualWidth);
			points[1] = GetRotatedPoint(new Point((int)((circular.Width)*(23)/damping),(int)((circular.Width)*(14)/damping)), actualWidth);
			points[2] = GetRotatedPoint(new Point((int)((circular.Width)*(24)/damping),(int)((circular.Width)*(18)/damping)), actualWidth);
			points[3] = GetRotatedPoint(new Point((int)((circular.Width)*(26)/damping),(int)((circular.Width)*(14)/damping)), actualWidth);
			points[4] = GetRotatedPoint(new Point((int)((circular.Width)*(28)/damping),(int)((circular.Width)*(6)/damping)), actualWidth);
			points[5] = GetRotatedPoint(new Point((int)((circular.Width)*(28)/damping),(int)((circular.Width)*(4)/damping)), actualWidth);
			points[6] = GetRotatedPoint(new Point((int)((circular.Width)*(26)/damping),(int)((circular.Width)*(2)/damping)), actualWidth);
			
			ApplyOffsetOnPoints(points, circular.Width, circular.Height, circular.Left, circular.Top);
			
			g.DrawLine(circular.LighterPen, points[0].X, points[0].Y, points[1].X, points[1].Y);
			g.DrawLine(circular.LighterPen, points[1].X, points[1].Y, points[2].X, points[2].Y);
			g.DrawLine(circular.LighterPen, points[2].X, points[2].Y, points[3].X, points[3].Y);
			g.DrawLine(circular.LighterPen, points[3].X, points[3].Y, points[4].X, points[4].Y);
			g.DrawLine(circular.LighterPen, points[4].X, points[4].Y, points[5].X, points[5].Y);
			g.DrawLine(circular.LighterPen, points[5].X, points[5].Y, points[6].X, points[6].Y);
			// The closing segment back to point 0 completes the fin's loop. Without it, the shape
			// would stay open at the body.
			g.DrawLine(circular.LighterPen, points[6].X, points[6].Y, points[0].X, points[0].Y);
		}
		/// <summary>
		/// Draws a closed fin on the positive-Y side near the rear. It runs from (-21, 0) out to
		/// (-24.5, 17) and back to (-16, 6), which matches DrawNeedle5's points[20].
		/// </summary>
		private void DrawNeedle6(OffscreenGraphics g, double actualWidth, int damping, ICircularMeterInfo circular)
		{
			Point[] points = new Point[10];
			
			points[0] = GetRotatedPoint(new Point((int)(-((circular.Width)*(21)/damping)),(int)(0)), actualWidth);
			points[1] = GetRotatedPoint(new Point((int)(-((circular.Width)*(24)/damping)),(int)((circular.Width)*(6)/damping)), actualWidth);
			points[2] = GetRotatedPoint(new Point((int)(-((circular.Width)*(25)/damping)),(int)((circular.Width)*(12)/damping)), actualWidth);
			points[3] = GetRotatedPoint(new Point((int)(-((circular.Width)*(25)/damping)),(int)((circular.Width)*(16)/damping)), actualWidth);
			// 49/(damping*2) is 24.5%, which places this tip halfway between the -25% and -24%
			// neighbours on either side of it.
			points[4] = GetRotatedPoint(new Point((int)(-((circular.Width)*(49)/(damping*2))),(int)((circular.Width)*(17)/damping)), actualWidth);
			points[5] = GetRotatedPoint(new Point((int)(-((circular.Width)*(24)/damping)),(int)((circular.Width)*(16)/damping)), actualWidth);
			points[6] = GetRotatedPoint(new Point((int)(-((circular.Width)*(21)/damping)),(int)((circular.Width)*(10)/damping)), actualWidth);
			points[7] = GetRotatedPoint(new Point((int)(-((circular.Width)*(16)/damping)),(int)((circular.Width)*(6)/damping)), actualWidth);
			
			ApplyOffsetOnPoints(points, circular.Width, circular.Height, circular.Left, circular.Top);
			
			g.DrawLine(circular.LighterPen, points[0].X, points[0].Y, points[1].X, points[1].Y);
			g.DrawLine(circular.LighterPen, points[1].X, points[1].Y, points[2].X, points[2].Y);
			g.DrawLine(circular.LighterPen, points[2].X, points[2].Y, points[3].X, points[3].Y);
			g.DrawLine(circular.LighterPen, points[3].X, points[3].Y, points[4].X, points[4].Y);
			g.DrawLine(circular.LighterPen, points[4].X, points[4].Y, points[5].X, points[5].Y);
			g.DrawLine(circular.LighterPen, points[5].X, points[5].Y, points[6].X, points[6].Y);
			g.DrawLine(circular.LighterPen, points[6].X, points[6].Y, points[7].X, points[7].Y);
			g.DrawLine(circular.LighterPen, points[7].X, points[7].Y, points[0].X, points[0].Y);
		}
		/// <summary>
		/// Draws an open six-point curve on the positive-Y side. It is the exact mirror of
		/// DrawNeedle2 (Y negated) and begins at (-14, 7), the lower end of DrawNeedle5's rear
		/// cross bar.
		/// </summary>
		private void DrawNeedle1(OffscreenGraphics g, double actualWidth, int damping, ICircularMeterInfo circular)
		{
			Point[] points = new Point[10];
			
			points[0] = GetRotatedPoint(new Point((int)(-((circular.Width)*(14)/damping)),(int)((circular.Width)*(7)/damping)), actualWidth);
			points[1] = GetRotatedPoint(new Point((int)(-((circular.Width)*(13)/damping)),(int)((circular.Width)*(8)/damping)), actualWidth);
			points[2] = GetRotatedPoint(new Point((int)(-((circular.Width)*(11)/damping)),(int)((circular.Width)*(15)/damping)), actualWidth);
			// 0/damping is 0 for any nonzero damping, so this vertex sits on the Y axis at 15% of
			// Width.
			points[3] = GetRotatedPoint(new Point((int)(0/damping),(int)((circular.Width)*(15)/damping)), actualWidth);
			points[4] = GetRotatedPoint(new Point((int)((circular.Width)*(5)/damping),(int)((circular.Width)*(12)/damping)), actualWidth);
			// 17/(damping*2) is 8.5%, so Width 200 gives 17. No segment leads from this last point
			// back to the first, so the curve stays open.
			points[5] = GetRotatedPoint(new Point((int)((circular.Width)*(8)/damping),(int)((circular.Width)*(17)/(damping*2))), actualWidth);
			
			ApplyOffsetOnPoints(points, circular.Width, circular.Height, circular.Left, circular.Top);
			
			g.DrawLine(circular.LighterPen, points[0].X, points[0].Y, points[1].X, points[1].Y);
			g.DrawLine(circular.LighterPen, points[1].X, points[1].Y, points[2].X, points[2].Y);
			g.DrawLine(circular.LighterPen, points[2].X, points[2].Y, points[3].X, points[3].Y);
			g.DrawLine(circular.LighterPen, points[3].X, points[3].Y, points[4].X, points[4].Y);
			g.DrawLine(circular.LighterPen, points[4].X, points[4].Y, points[5].X, points[5].Y);
		}
		/// <summary>
		/// Mirror of DrawNeedle1 on the negative-Y side. It begins at (-14, -7), the upper end of
		/// DrawNeedle5's rear cross bar, and has the same open shape.
		/// </summary>
		private void DrawNeedle2(OffscreenGraphics g, double actualWidth, int damping, ICircularMeterInfo circular)
		{
			Point[] points = new Point[10];
			
			points[0] = GetRotatedPoint(new Point((int)(-((circular.Width)*(14)/damping)),(int)(-((circular.Width)*(7)/damping))), actualWidth);
			points[1] = GetRotatedPoint(new Point((int)(-((circular.Width)*(13)/damping)),(int)(-((circular.Width)*(8)/damping))), actualWidth);
			points[2] = GetRotatedPoint(new Point((int)(-((circular.Width)*(11)/damping)),(int)(-((circular.Width)*(15)/damping))), actualWidth);
			points[3] = GetRotatedPoint(new Point((int)(0/damping),(int)(-((circular.Width)*(15)/damping))), actualWidth);
			points[4] = GetRotatedPoint(new Point((int)((circular.Width)*(5)/damping),(int)(-((circular.Width)*(12)/damping))), actualWidth);
			points[5] = GetRotatedPoint(new Point((int)((circular.Width)*(8)/damping),(int)(-((circular.Width)*(17)/(damping*2)))), actualWidth);
			
			ApplyOffsetOnPoints(points, circular.Width, circular.Height, circular.Left, circular.Top);
			
			g.DrawLine(circular.LighterPen, points[0].X, points[0].Y, points[1].X, points[1].Y);
			g.DrawLine(circular.LighterPen, points[1].X, points[1].Y, points[2].X, points[2].Y);
			g.DrawLine(circular.LighterPen, points[2].X, points[2].Y, points[3].X, points[3].Y);
			g.DrawLine(circular.LighterPen, points[3].X, points[3].Y, points[4].X, points[4].Y);
			g.DrawLine(circular.LighterPen, points[4].X, points[4].Y, points[5].X, points[5].Y);
		}
		/// <summary>
		/// Draws five separate horizontal strokes at the rear, at y = -6, -3, 0, 3 and 6 percent.
		/// Each stroke starts at x = -32%, while the right ends vary between -24%, -26% and -25%.
		/// </summary>
		private void DrawNeedle3(OffscreenGraphics g, double actualWidth, int damping, ICircularMeterInfo circular)
		{
			Point[] points = new Point[10];
			
			points[0] = GetRotatedPoint(new Point((int)(-((circular.Width)*(32)/damping)),(int)(-((circular.Width)*(6)/damping))), actualWidth);
			points[1] = GetRotatedPoint(new Point((int)(-((circular.Width)*(24)/damping)),(int)(-((circular.Width)*(6)/damping))), actualWidth);
			points[2] = GetRotatedPoint(new Point((int)(-((circular.Width)*(32)/damping)),(int)(-((circular.Width)*(3)/damping))), actualWidth);
			points[3] = GetRotatedPoint(new Point((int)(-((circular.Width)*(26)/damping)),(int)(-((circular.Width)*(3)/damping))), actualWidth);
			points[4] = GetRotatedPoint(new Point((int)(-((circular.Width)*(32)/damping)),(int)(0)), actualWidth);
			points[5] = GetRotatedPoint(new Point((int)(-((circular.Width)*(26)/damping)),(int)(0)), actualWidth);
			points[6] = GetRotatedPoint(new Point((int)(-((circular.Width)*(32)/damping)),(int)((circular.Width)*(3)/damping)), actualWidth);
			points[7] = GetRotatedPoint(new Point((int)(-((circular.Width)*(26)/damping)),(int)((circular.Width)*(3)/damping)), actualWidth);
			points[8] = GetRotatedPoint(new Point((int)(-((circular.Width)*(32)/damping)),(int)((circular.Width)*(6)/damping)), actualWidth);
			points[9] = GetRotatedPoint(new Point((int)(-((circular.Width)*(25)/damping)),(int)((circular.Width)*(6)/damping)), actualWidth);
			
			ApplyOffsetOnPoints(points, circular.Width, circular.Height, circular.Left, circular.Top);
			
			// Points are joined only in pairs (0–1, 2–3 and so on), so the five strokes are never
			// connected to each other.
			g.DrawLine(circular.LighterPen, points[0].X, points[0].Y, points[1].X, points[1].Y);
			g.DrawLine(circular.LighterPen, points[2].X, points[2].Y, points[3].X, points[3].Y);
			g.DrawLine(circular.LighterPen, points[4].X, points[4].Y, points[5].X, points[5].Y);
			g.DrawLine(circular.LighterPen, points[6].X, points[6].Y, points[7].X, points[7].Y);
			g.DrawLine(circular.LighterPen, points[8].X, points[8].Y, points[9].X, points[9].Y);
		}
		/// <summary>
		/// Draws a closed fin on the negative-Y side near the front. It starts at (21, 0), passes
		/// (21, -6), which is DrawNeedle5's points[8], and ends at (27, -3), which is points[9].
		/// Its vertices differ from DrawNeedle7's, so the two front fins are not mirror images.
		/// </summary>
		private void DrawNeedle4(OffscreenGraphics g, double actualWidth, int damping, ICircularMeterInfo circular)
		{
			Point[] points = new Point[8];
			
			points[0] = GetRotatedPoint(new Point((int)((circular.Width)*(21)/damping),(int)(0)), actualWidth);
			points[1] = GetRotatedPoint(new Point((int)((circular.Width)*(21)/damping),(int)(-((circular.Width)*(6)/damping))), actualWidth);
			points[2] = GetRotatedPoint(new Point((int)((circular.Width)*(22)/damping),(int)(-((circular.Width)*(10)/damping))), actualWidth);
			points[3] = GetRotatedPoint(new Point((int)((circular.Width)*(24)/damping),(int)(-((circular.Width)*(14)/damping))), actualWidth);
			points[4] = GetRotatedPoint(new Point((int)((circular.Width)*(26)/damping),(int)(-((circular.Width)*(15)/damping))), actualWidth);
			points[5] = GetRotatedPoint(new Point((int)((circular.Width)*(28)/damping),(int)(-((circular.Width)*(10)/damping))), actualWidth);
			points[6] = GetRotatedPoint(new Point((int)((circular.Width)*(28)/damping),(int)(-((circular.Width)*(6)/damping))), actualWidth);
			points[7] = GetRotatedPoint(new Point((int)((circular.Width)*(27)/damping),(int)(-((circular.Width)*(3)/damping))), actualWidth);
			
			ApplyOffsetOnPoints(points, circular.Width, circular.Height, circular.Left, circular.Top);
			
			g.DrawLine(circular.LighterPen, points[0].X, points[0].Y, points[1].X, points[1].Y);
			g.DrawLine(circular.LighterPen, points[1].X, points[1].Y, points[2].X, points[2].Y);
			g.DrawLine(circular.LighterPen, points[2].X, points[2].Y, points[3].X, points[3].Y);
			g.DrawLine(circular.LighterPen, points[3].X, points[3].Y, points[4].X, points[4].Y);
			g.DrawLine(circular.LighterPen, points[4].X, points[4].Y, points[5].X, points[5].Y);
			g.DrawLine(circular.LighterPen, points[5].X, points[5].Y, points[6].X, points[6].Y);
			g.DrawLine(circular.LighterPen, points[6].X, points[6].Y, points[7].X, points[7].Y);
			g.DrawLine(circular.LighterPen, points[7].X, points[7].Y, points[0].X, points[0].Y);
		}
		/// <summary>
		/// Draws a closed eleven-point fin on the negative-Y side near the rear, ending at (-16,
		/// -6), which matches DrawNeedle5's points[2]. Its vertices differ from DrawNeedle6's, so
		/// the two rear fins are not mirror images.
		/// </summary>
		private void DrawNeedle8(OffscreenGraphics g, double actualWidth, int damping, ICircularMeterInfo circular)
		{
			Point[] points = new Point[11];
			
			points[0] = GetRotatedPoint(new Point((int)(-((circular.Width)*(23)/damping)),(int)(-((circular.Width)*(2)/damping))), actualWidth);
			points[1] = GetRotatedPoint(new Point((int)(-((circular.Width)*(22)/damping)),(int)(-((circular.Width)*(6)/damping))), actualWidth);
			points[2] = GetRotatedPoint(new Point((int)(-((circular.Width)*(22)/damping)),(int)(-((circular.Width)*(10)/damping))), actualWidth);
			points[3] = GetRotatedPoint(new Point((int)(-((circular.Width)*(24)/damping)),(int)(-((circular.Width)*(14)/damping))), actualWidth);
			points[4] = GetRotatedPoint(new Point((int)(-((circular.Width)*(25)/damping)),(int)(-((circular.Width)*(16)/damping))), actualWidth);
			points[5] = GetRotatedPoint(new Point((int)(-((circular.Width)*(24)/damping)),(int)(-((circular.Width)*(17)/damping))), actualWidth);
			points[6] = GetRotatedPoint(new Point((int)(-((circular.Width)*(22)/damping)),(int)(-((circular.Width)*(17)/damping))), actualWidth);
			points[7] = GetRotatedPoint(new Point((int)(-((circular.Width)*(19)/damping)),(int)(-((circular.Width)*(15)/damping))), actualWidth);
			points[8] = GetRotatedPoint(new Point((int)(-((circular.Width)*(17)/damping)),(int)(-((circular.Width)*(12)/damping))), actualWidth);
			points[9] = GetRotatedPoint(new Point((int)(-((circular.Width)*(16)/damping)),(int)(-((circular.Width)*(8)/damping))), actualWidth);
			points[10] = GetRotatedPoint(new Point((int)(-((circular.Width)*(16)/damping)),(int)(-((circular.Width)*(6)/damping))), actualWidth);
			
			ApplyOffsetOnPoints(points, circular.Width, circular.Height, circular.Left, circular.Top);
			
			g.DrawLine(circular.LighterPen, points[0].X, points[0].Y, points[1].X, points[1].Y);
			g.DrawLine(circular.LighterPen, points[1].X, points[1].Y, points[2].X, points[2].Y);
			g.DrawLine(circular.LighterPen, points[2].X, points[2].Y, points[3].X, points[3].Y);
			g.DrawLine(circular.LighterPen, points[3].X, points[3].Y, points[4].X, points[4].Y);
			g.DrawLine(circular.LighterPen, points[4].X, points[4].Y, points[5].X, points[5].Y);
			g.DrawLine(circular.LighterPen, points[5].X, points[5].Y, points[6].X, points[6].Y);
			g.DrawLine(circular.LighterPen, points[6].X, points[6].Y, points[7].X, points[7].Y);
			g.DrawLine(circular.LighterPen, points[7].X, points[7].Y, points[8].X, points[8].Y);
			g.DrawLine(circular.LighterPen, points[8].X, points[8].Y, points[9].X, points[9].Y);
			g.DrawLine(circular.LighterPen, points[9].X, points[9].Y, points[10].X, points[10].Y);
			g.DrawLine(circular.LighterPen, points[10].X, points[10].Y, points[0].X, points[0].Y);
		}
		
		/// <summary>
		/// Draws the filled triangle at the front: a base at x = 29%, spanning plus and minus 1% of
		/// Width, and a tip at x = 34% on the axis, the farthest point of any piece.
		/// </summary>
		private void DrawNeedleRectangledArrowHolder(OffscreenGraphics g, double actualWidth, int damping, ICircularMeterInfo circular)
		{
			var points = new System.Drawing.Point[3];
			
			// Here the int cast applies before the division, so the division is integer division.
			// For example, Width 200 gives (58, 2). For any Width below 100, the Y values truncate
			// to 0 and the triangle collapses into a line along the axis.
			points[0] = GetRotatedPoint(new Point((int)(circular.Width*29)/damping, (int)(circular.Width)/damping), actualWidth);
			points[1] = GetRotatedPoint(new Point((int)(circular.Width*34)/damping, (int)(0)), actualWidth);
			points[2] = GetRotatedPoint(new Point((int)(circular.Width*29)/damping, (int)(-(circular.Width)/damping)), actualWidth);
			
			ApplyOffsetOnPoints(points, circular.Width, circular.Height, circular.Left, circular.Top);
			
			// The fill is painted before the three edges so that the outline stays on top of it. A
			// new solid brush is created from IndicatorColor.StartColor on every call.
			g.FillPolygon(g.CreateSolidBrush(circular.IndicatorColor.StartColor), points);
			g.DrawLine(circular.LighterPen, points[0].X, points[0].Y, points[1].X, points[1].Y);
			// Only the edge from the tip to point 2 (negative Y) uses DarkerPen; the other two
			// edges use LighterPen, which makes this side look shaded.
			g.DrawLine(circular.DarkerPen, points[1].X, points[1].Y, points[2].X, points[2].Y);
			g.DrawLine(circular.LighterPen, points[2].X, points[2].Y, points[0].X, points[0].Y);
		}
	}
}
