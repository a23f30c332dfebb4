/*
 * Turns imported integer colors, gradient mode names and border style names into WPF brushes and
 * bevel settings, and writes them onto a control through its appearance adapter. The public entry
 * points look up the adapter first and do nothing when there is none. A fill goes from a mode
 * string to a FillDirection, then to gradient start and end points and a list of gradient stops.
 * Integer colors pass through GetDrawingColor, which swaps the red and blue bytes, before they
 * become media colors. Fill and stroke info are read from the adapter, changed and assigned back,
 * while effects info is built new each time.
 */
using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance;
using Peldevio.ApplicationFramework.Interfaces;
using Color = System.Drawing.Color;
using Point = System.Windows.Point;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private
{
	internal class ConversionColorHelper
	{
		internal static void ApplyFillStyle(UIElement control, int bgColor, string gradientTransparency)
		{
			Brush brush = null;
			// double.Parse uses current culture rules, so a malformed or null string throws before
			// any brush is applied.
			double dTransparency = double.Parse(gradientTransparency);
			brush = new SolidColorBrush(GetMediaColor(bgColor));
			ApplyTransparency(control, brush, dTransparency);
		}

		/// <summary>
		/// Sets the default stroke's brush. The transparency value is written as stroke thickness
		/// only when it is above 1.0, so values up to 1.0 keep the existing thickness.
		/// </summary>
		internal static void ApplyTransparency(UIElement control, Brush brush, double transparency)
		{
			var appearanceAdapter = GetAppearanceAdapter(control);
			if (appearanceAdapter == null)
			{
				return;
			}

			IStrokeInfo strokeInfo = appearanceAdapter.DefaultStrokeInfo;

			strokeInfo.Brush = brush;
			if (transparency > 1.0)
			{
				strokeInfo.Thickness = transparency;
			}

			appearanceAdapter.DefaultStrokeInfo = strokeInfo;
		}

		/// <summary>
		/// Mode strings that are not recognised give FillDirection.None and a solid brush. That
		/// brush uses the background color, or color value 0 when isForeground is set.
		/// </summary>
		internal static Brush GetBrushFromColors(int background, int foreground, string gradMode, bool isForeground)
		{
			System.Windows.Media.Color background1;
			System.Windows.Media.Color foreground1;

			var brushFillEntry = GetBrushType(gradMode);
			if (brushFillEntry != FillDirection.None)
			{
				GetGradientPoints(brushFillEntry, out Point startPointer, out Point endPointer);
				background1 = GetMediaColor(background);
				foreground1 = GetMediaColor(foreground);

				var colorStops = new GradientStopCollection();

				// Legacy modes get a mirrored three-stop gradient: foreground at both ends and
				// background at offset 0.5.
				if (brushFillEntry == FillDirection.Legacy || brushFillEntry == FillDirection.Direction45LegacyDirection)
				{
					colorStops.Add(new GradientStop(foreground1, 0.0));
					colorStops.Add(new GradientStop(background1, 0.5));
					colorStops.Add(new GradientStop(foreground1, 1.0));
				}
				else
				{
					colorStops.Add(new GradientStop(background1, 0.0));
					colorStops.Add(new GradientStop(foreground1, 1.0));
				}

				// The radial brush uses only the stops and ignores the computed start and end
				// points.
				if (brushFillEntry == FillDirection.Radial)
				{
					return new RadialGradientBrush(colorStops);
				}

				return new LinearGradientBrush(colorStops, startPointer, endPointer);
			}

			return new SolidColorBrush(GetMediaColor(!isForeground ? background : 0));
		}

		/// <summary>
		/// Returns without change when the control has no adapter or the adapter has no default
		/// fill info.
		/// </summary>
		internal static void CreateFill(UIElement control, string gradMode, int bgColor, int fgColor, bool isForeground)
		{
			var appearanceAdapter = GetAppearanceAdapter(control);
			if (appearanceAdapter == null)
			{
				return;
			}

			IFillInfo fillInfo = appearanceAdapter.DefaultFillInfo;
			if (fillInfo == null)
			{
				return;
			}

			fillInfo.Brush = GetBrushFromColors(bgColor, fgColor, gradMode, isForeground);
			appearanceAdapter.DefaultFillInfo = fillInfo;
		}

		internal static void CreateBorder(UIElement control, string borderStyle, double borderWidth)
		{
			var appearanceAdapter = GetAppearanceAdapter(control);

			if (appearanceAdapter == null)
			{
				return;
			}

			// A fresh effects info bound to the control's bevel property replaces the adapter's
			// current one rather than editing it. borderStyle must not be null, because
			// GetBevelStyle calls Equals on it.
			IEffectsInfo effectsInfo = new EffectsInfo(control, PeldevioShape.BevelEffectInfoProperty);
			effectsInfo.BevelStyle = GetBevelStyle(borderStyle);
			effectsInfo.BevelWidth = borderWidth;
			appearanceAdapter.DefaultEffectsInfo = effectsInfo;
		}

		internal static IAppearanceAdapter GetAppearanceAdapter(UIElement control)
		{
			return AppearanceAdapterService.GetAdapter(control);
		}

		internal static System.Windows.Media.Color GetMediaColor(int color)
		{
			var drawingColor = GetDrawingColor(color);
			return System.Windows.Media.Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
		}

		/// <summary>
		/// Color.FromArgb(int) reads the value as 0xAARRGGBB. The result swaps the blue and red
		/// bytes and takes its alpha from ColorTranspareny.Opaque. Example: 0x0000FF reads as
		/// B=255, so the result has R=255, G=0, B=0.
		/// </summary>
		internal static Color GetDrawingColor(int color)
		{
			var colorIn = Color.FromArgb(color);
			return Color.FromArgb((int) ColorTranspareny.Opaque, colorIn.B, colorIn.G, colorIn.R);
		}

		private static BevelStyle GetBevelStyle(string borderStyle)
		{
			// Raised, Bump and Etched map to a raised bevel, Sunken and Emboss map to a sunken
			// bevel, and anything else maps to none.
			if (borderStyle.Equals(EffectTypes.Raised) || borderStyle.Equals(EffectTypes.Bump) ||
			    borderStyle.Equals(EffectTypes.Etched))
			{
				return BevelStyle.Raised;
			}

			return borderStyle.Equals(EffectTypes.Sunken) || borderStyle.Equals(EffectTypes.Emboss)
				? BevelStyle.Sunken
				: BevelStyle.None;
		}

		/// <summary>
		/// Compares the string against enum member names with ordinal string equality, so "Radial"
		/// maps to FillDirection.Radial while "radial" falls through to None.
		/// </summary>
		private static FillDirection GetBrushType(string gradMode)
		{
			if (gradMode == InformationDesignerGradientMode.Direction45UpperRight.ToString())
			{
				return FillDirection.Direction45UpperRight;
			}

			if (gradMode == InformationDesignerGradientMode.Direction45UpperLeft.ToString())
			{
				return FillDirection.Direction45UpperLeft;
			}

			if (gradMode == InformationDesignerGradientMode.Direction135LowerLeft.ToString())
			{
				return FillDirection.Direction135LowerLeft;
			}

			if (gradMode == InformationDesignerGradientMode.Direction135LowerRight.ToString())
			{
				return FillDirection.Direction135LowerRight;
			}

			if (gradMode == InformationDesignerGradientMode.Vertically.ToString())
			{
				return FillDirection.VerticalTopToBottom;
			}

			if (gradMode == InformationDesignerGradientMode.Horizontally.ToString())
			{
				return FillDirection.HorizontalLeftToRight;
			}

			if (gradMode == InformationDesignerGradientMode.Legacy.ToString())
			{
				return FillDirection.Legacy;
			}

			if (gradMode == InformationDesignerGradientMode.Radial.ToString())
			{
				return FillDirection.Radial;
			}

			if (gradMode == InformationDesignerGradientMode.Direction45LegacyDirection.ToString())
			{
				return FillDirection.Direction45LegacyDirection;
			}

			return FillDirection.None;
		}

		/// <summary>
		/// The points are in the 0..1 box-relative space used by a linear gradient brush by
		/// default. Any direction without a case, including Legacy and Direction45LegacyDirection,
		/// gets (0,0) to (0,0).
		/// </summary>
		private static void GetGradientPoints(FillDirection brushType, out Point startPoint, out Point endPoint)
		{
			switch (brushType)
			{
				case FillDirection.ToRightBottom:
					startPoint = new Point(0.0, 0.0);
					endPoint = new Point(1.0, 1.0);
					break;

				case FillDirection.ToLeftBottom:
					startPoint = new Point(1.0, 0.0);
					endPoint = new Point(0.0, 1.0);
					break;

				case FillDirection.ToRightTop:
					startPoint = new Point(0.0, 1.0);
					endPoint = new Point(1.0, 0.0);
					break;

				case FillDirection.ToLeftTop:
					startPoint = new Point(1.0, 1.0);
					endPoint = new Point(0.0, 0.0);
					break;

				case FillDirection.VerticalTopToBottom:
					startPoint = new Point(0.5, 0.0);
					endPoint = new Point(0.5, 1.0);
					break;

				case FillDirection.Direction135LowerLeft:
					startPoint = new Point(0.5, 0.0);
					endPoint = new Point(0.5, 1.0);
					break;

				// Runs bottom to top along the vertical centre line.
				case FillDirection.Direction45UpperRight:
					startPoint = new Point(0.5, 1.0);
					endPoint = new Point(0.5, 0.0);
					break;

				case FillDirection.HorizontalLeftToRight:
					startPoint = new Point(0.0, 0.5);
					endPoint = new Point(1.0, 0.5);
					break;

				case FillDirection.Direction135LowerRight:
					startPoint = new Point(0.0, 0.5);
					endPoint = new Point(1.0, 0.5);
					break;

				// Runs right to left along the horizontal centre line.
				case FillDirection.Direction45UpperLeft:
					startPoint = new Point(1.0, 0.5);
					endPoint = new Point(0.0, 0.5);
					break;

				default:
					startPoint = new Point(0.0, 0.0);
					endPoint = new Point(0.0, 0.0);
					break;
			}
		}
	}
}
