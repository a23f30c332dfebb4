/*
 * Draws the default circular-meter needle. It builds the outline as points along a horizontal axis
 * out from the meter centre, rotates them by info.FilterLowPass, and moves them into the control's
 * bounds with ApplyOffsetOnPoints. It then fills the shape and edges one side with LighterPen and
 * the other with DarkerPen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	public class DefaultNeedleRendererCF : CommonNeedleRendererCF
	{
		public static IEnumerable<string> SupportedNeedleNames
		{
			get
			{
				yield return "Needle";
			}
		}

		/// <summary>
		/// The empty string is listed before the public names, so a needle with no type name is
		/// handled here too.
		/// </summary>
		protected override IEnumerable<string> SupportedNeedleTypes
		{
			get
			{
				yield return string.Empty;

				foreach (string needleName in SupportedNeedleNames)
					yield return needleName;
			}
		}

		/// <summary>
		/// The shape depends only on info.IsShortIndicator, not on needleName.
		/// </summary>
		protected override void DrawNeedle(string needleName, OffscreenGraphics graphics, ICircularMeterInfo info)
		{
			if (info.IsShortIndicator)
				DrawShortNeedle(graphics, info);
			else
				DrawLongNeedle(graphics, info);
		}

		private void DrawShortNeedle(OffscreenGraphics graphics, ICircularMeterInfo info)
		{
			double rotateOffsetRad = info.FilterLowPass;

			int indicatorLength = (int)info.IndicatorLength;
			int indicatorHeight = (int)info.IndicatorWidth;
			int indicatorRightMargin = (int)info.IndicatorMargin.Right;

			// Points use a frame where x runs outward from the centre: Width 200, right margin 10
			// and length 30 put the base at x 60 and the tip at x 90.
			int xStretch = info.Width / 2 - indicatorRightMargin - indicatorLength;

			int yStretch = indicatorHeight / 2;

			// This is a four-point wedge that narrows from full width at the base to a two-pixel
			// edge at the tip. The lighter edge runs along +y and the darker edge along -y.
			System.Drawing.Point[] needlePoints = {
				GetRotatedPoint(new Point(xStretch, -yStretch), rotateOffsetRad),
				GetRotatedPoint(new Point(xStretch, yStretch), rotateOffsetRad),
				GetRotatedPoint(new Point(info.Width / 2 - indicatorRightMargin, 1), rotateOffsetRad),
				GetRotatedPoint(new Point(info.Width / 2 - indicatorRightMargin, -1), rotateOffsetRad),
			};

			ApplyOffsetOnPoints(needlePoints, info.Width, info.Height, info.Left, info.Top);

			graphics.FillPolygon(graphics.CreateSolidBrush(info.IndicatorColor.StartColor), needlePoints);
			graphics.DrawLine(info.LighterPen, needlePoints[1].X, needlePoints[1].Y, needlePoints[2].X, needlePoints[2].Y);
			graphics.DrawLine(info.DarkerPen, needlePoints[3].X, needlePoints[3].Y, needlePoints[0].X, needlePoints[0].Y);
		}

		private void DrawLongNeedle(OffscreenGraphics graphics, ICircularMeterInfo info)
		{
			System.Drawing.Point[] needlePoints = new System.Drawing.Point[5];
			{
				double rotateOffsetRad = info.FilterLowPass;

				int indicatorHeight = (int)info.IndicatorWidth;
				// The body is at least one thirtieth of the meter width, rounded: Width 300 gives
				// 10, which wins over an IndicatorWidth of 6.
				int indicatorWidth = (int)Math.Round(info.Width / 30d);
				int stretchWidth = Math.Max(indicatorHeight, indicatorWidth);

				int indicatorLength = (int)info.IndicatorLength;
				// The casts truncate: length 60 with a tip ratio of 0.25 gives a 15-pixel tip and
				// a 45-pixel body.
				int pointLength = (int)(info.IndicatorLength * info.NeedleTipLengthRatio);
				int mainLength = indicatorLength - pointLength;

				int indicatorRightMargin = (int)info.IndicatorMargin.Right;
				int stretchXWidth = info.Width / 2 - indicatorRightMargin - indicatorLength;

				int yStretch = stretchWidth / 2;
				int yStretch2 = -yStretch;
				bool isOdd = (stretchWidth % 2) != 0;
				// For an even width the top edge drops by one, so the body covers exactly
				// stretchWidth rows: width 10 spans y -5 to 4, and width 7 spans -3 to 3.
				if (!isOdd)
					yStretch--;

				// The points run base, shoulder, tip, shoulder, base, so the edge lines below
				// follow the outline in order.
				needlePoints[0] = GetRotatedPoint(new Point(stretchXWidth, yStretch), rotateOffsetRad);
				needlePoints[1] = GetRotatedPoint(new Point(stretchXWidth + mainLength, yStretch), rotateOffsetRad);
				needlePoints[2] = GetRotatedPoint(new Point(info.Width / 2 - indicatorRightMargin, 0), rotateOffsetRad);
				needlePoints[3] = GetRotatedPoint(new Point(stretchXWidth + mainLength, yStretch2), rotateOffsetRad);
				needlePoints[4] = GetRotatedPoint(new Point(stretchXWidth, yStretch2), rotateOffsetRad);

				ApplyOffsetOnPoints(needlePoints, info.Width, info.Height, info.Left, info.Top);

				graphics.FillPolygon(graphics.CreateSolidBrush(info.IndicatorColor.StartColor), needlePoints);
				graphics.DrawLine(info.LighterPen, needlePoints[0].X, needlePoints[0].Y, needlePoints[1].X, needlePoints[1].Y);
				graphics.DrawLine(info.LighterPen, needlePoints[1].X, needlePoints[1].Y, needlePoints[2].X, needlePoints[2].Y);
				graphics.DrawLine(info.DarkerPen, needlePoints[2].X, needlePoints[2].Y, needlePoints[3].X, needlePoints[3].Y);
				graphics.DrawLine(info.DarkerPen, needlePoints[3].X, needlePoints[3].Y, needlePoints[4].X, needlePoints[4].Y);
			}
		}
	}
}
