/*
 * Adjusts grid controls for two runtimes: one set of helpers changes data-grid properties by
 * reflection and only acts when the process is not on Windows CE, and another set sizes rows and
 * builds or colors the scroll bars of a SmartGrid. The reflection helpers share GetProperty and
 * IsRunningOnWinCE. For scroll-bar coloring, SetupCustomScrollbarsForColoring runs first to give
 * each bar its own track, button and thumb objects, which the two color methods then set without
 * null checks on those parts.
 */
namespace Peldevio.ApplicationFramework.Controls
{
	using System;
	using System.Drawing;
	using System.Resources;
	using System.Windows.Forms;
	using System.Reflection;

	using Peldevio.ApplicationFramework.Interfaces;

	using Resco.Controls.ScrollBar;
	using Resco.Controls.SmartGrid;

	using Peldevio.ApplicationFramework.Common;
	using Peldevio.ApplicationFramework.Common.Utilities;
	using Peldevio.ApplicationFramework.Common.Graphics.Logic;
	using Core.Api.Platform;

	using VScrollBar = Resco.Controls.ScrollBar.VScrollBar;
	using HScrollBar = Resco.Controls.ScrollBar.HScrollBar;

	public class GridHelper
	{
		public static void HideRowHeadersInFF(DataGridTableStyle tableStyle)
		{
			// Row headers are hidden by reflection, so the property name is looked up at run time,
			// and this is a no-op on Windows CE.
			SetFullFrameworkProperty(tableStyle, "RowHeadersVisible", false);
		}

		public static void HideCaptionInFF(DataGrid dataGrid)
		{
			SetFullFrameworkProperty(dataGrid, "CaptionVisible", false); 
		}

		public static void DisableSortingInFF(DataGrid dataGrid)
		{
			SetFullFrameworkProperty(dataGrid, "AllowSorting", false); 
		}
		
		/// <summary>
		/// Sets a public property by name and skips it quietly when the property is absent. A
		/// string value for an enum-typed property is parsed case-insensitively, so "none" and
		/// "None" give the same member, and an unknown name makes Enum.Parse throw. Any other value
		/// must already match the property type.
		/// </summary>
		public static void SetFullFrameworkProperty(object control, string propertyName, object value)
		{
			// do only for full framework - no-op otherwise
			if (IsRunningOnWinCE())
			{
				return;
			}

			// control must not be null, because GetProperty calls GetType on it.
			PropertyInfo info = GetProperty(control, propertyName);
			if (info == null)
			{
				return;
			}
			if (info.PropertyType.IsEnum && value is string)
			{
				value = Enum.Parse(info.PropertyType, (string)value, true);
			}

			info.SetValue(control, value, null);
		}

		/// <summary>
		/// Reads the ColumnStartedEditing property, and when it yields a TextBox, makes that box
		/// hidden and read-only. A GotFocus handler hides it again whenever it takes focus.
		/// </summary>
		public static void DisableFullFrameworkColumnEditor(object control)
		{
			if (IsRunningOnWinCE())
			{
				return;
			}

			PropertyInfo info = GetProperty(control, "ColumnStartedEditing");
			if (info == null)
			{
				return;
			}

			TextBox textBox = info.GetValue(control, null) as TextBox;
			if (textBox == null)
			{
				return;
			}

			textBox.Visible = false;
			textBox.ReadOnly = true;
			// Each call adds one more handler to the same TextBox. The handler is static, so no
			// helper instance is kept alive by it.
			textBox.GotFocus += new EventHandler(TextBoxEnables_GotFocus);
		}

		private static void TextBoxEnables_GotFocus(object sender, EventArgs e)
		{
			TextBox textBox = sender as TextBox;
			if (textBox == null)
			{
				return;
			}
			textBox.Visible = false;
		}

		private static PropertyInfo GetProperty(object control, string propertyName)
		{
			return control.GetType().GetProperty(propertyName);
		}

		private static bool IsRunningOnWinCE()
		{
			return Environment.OSVersion.Platform == PlatformID.WinCE;
		}

		/// <summary>
		/// Scales the header and row heights from the font size, and the cast truncates. For
		/// example, 16 pixels gives a header of (int)23.2 = 23 and a row height of (int)22.4 = 22.
		/// </summary>
		public static void CalculateAndSetRowHeights(SmartGrid grid, int fontSizePixels)
		{
			// for details see:
			// http://portal.resco.net/Forum/FindPost1883.aspx
			grid.ColumnHeaderHeight = (int)(fontSizePixels * 1.45);
			grid.RowHeight = (int)((float)fontSizePixels * 1.40);
		}

		public static void SetupScrollbarsForCE8(SmartGrid grid)
		{
			// Outside CE8 the grid keeps its current scroll bars. On CE8 both bars are replaced by
			// new ones, which drops any bars set up before.
			if (RunTimeTargetHelper.Version == TargetPlatformVersion.CE8)
			{
				// Only do this for CE8...
				if (grid != null)
				{
					VScrollBar vScrollBar = new VScrollBar();
					vScrollBar.ThumbHighlight = ScrollBarThumb.Default;
					vScrollBar.HighTrackHighlight = ScrollBarTrack.Default;
					vScrollBar.LowTrackHighlight = ScrollBarTrack.Default;
					vScrollBar.UpButtonHighlight = ScrollBarButton.Default;
					vScrollBar.DownButtonHighlight = ScrollBarButton.Default;
					grid.VScrollBar = vScrollBar;
				}

				if (grid != null)
				{
					HScrollBar hScrollBar = new HScrollBar();
					hScrollBar.ThumbHighlight = ScrollBarThumb.Default;
					hScrollBar.HighTrackHighlight = ScrollBarTrack.Default;
					hScrollBar.LowTrackHighlight = ScrollBarTrack.Default;
					hScrollBar.LeftButtonHighlight = ScrollBarButton.Default;
					hScrollBar.RightButtonHighlight = ScrollBarButton.Default;
					grid.HScrollBar = hScrollBar;
				}
			}
		}

		/// <summary>
		/// Each bar gets one track object shared by the low and high tracks and their highlight
		/// states, one button object for both arrows and their highlights, and one thumb object for
		/// the normal and highlight thumb. Because these are shared, setting a color on one of them
		/// colors every state that uses it.
		/// </summary>
		public static void SetupCustomScrollbarsForColoring(SmartGrid grid)
		{
			VScrollBar vScrollBar = new VScrollBar();

			ScrollBarTrack verticalTrack = new ScrollBarTrack();
			vScrollBar.LowTrack = verticalTrack;
			vScrollBar.HighTrack = verticalTrack;
			vScrollBar.LowTrackHighlight = verticalTrack;
			vScrollBar.HighTrackHighlight = verticalTrack;

			ScrollBarButton verticalArrows = new ScrollBarButton();
			vScrollBar.DownButton = verticalArrows;
			vScrollBar.UpButton = verticalArrows;
			vScrollBar.DownButtonHighlight = verticalArrows;
			vScrollBar.UpButtonHighlight = verticalArrows;

			ScrollBarThumb verticalThumb = new ScrollBarThumb();
			vScrollBar.Thumb = verticalThumb;
			vScrollBar.ThumbHighlight = verticalThumb;

			grid.VScrollBar = vScrollBar;

			HScrollBar hScrollBar = new HScrollBar();

			ScrollBarTrack horizontalTrack = new ScrollBarTrack();
			hScrollBar.LowTrack = horizontalTrack;
			hScrollBar.HighTrack = horizontalTrack;
			hScrollBar.LowTrackHighlight = horizontalTrack;
			hScrollBar.HighTrackHighlight = horizontalTrack;

			ScrollBarButton horizontalArrows = new ScrollBarButton();
			hScrollBar.LeftButton = horizontalArrows;
			hScrollBar.RightButton = horizontalArrows;
			hScrollBar.LeftButtonHighlight = horizontalArrows;
			hScrollBar.RightButtonHighlight = horizontalArrows;

			ScrollBarThumb horizontalThumb = new ScrollBarThumb();
			hScrollBar.Thumb = horizontalThumb;
			hScrollBar.ThumbHighlight = horizontalThumb;

			grid.HScrollBar = hScrollBar;
		}

		/// <summary>
		/// Does nothing unless customize is true and a brush is given, and only the brush's
		/// StartColor is used. The casts need the grid's bars to be of these scroll-bar types, or
		/// they throw. A null bar is skipped.
		/// </summary>
		public static void SetupCustomScrollbarForegroundColor(SmartGrid grid, bool customize, BrushCF foreground)
		{
			if (!customize || (foreground == null))
			{
				return;
			}

			// Thumb, the buttons and their highlight objects are used without checks, so they must
			// be set, as SetupCustomScrollbarsForColoring does.
			VScrollBar vScrollBar = (VScrollBar)grid.VScrollBar;
			if (vScrollBar != null)
			{
				// Color the entire vertical scroll bar...
				vScrollBar.Thumb.GripColor = foreground.StartColor;

				vScrollBar.DownButtonHighlight.ArrowColor = foreground.StartColor;
				vScrollBar.UpButton.ArrowColor = foreground.StartColor;
				vScrollBar.DownButton.ArrowColor = foreground.StartColor;
				vScrollBar.ThumbHighlight.GripColor = foreground.StartColor;
				vScrollBar.UpButtonHighlight.ArrowColor = foreground.StartColor;
			}

			HScrollBar hScrollBar = (HScrollBar)grid.HScrollBar;
			if (hScrollBar != null)
			{
				// Color the entire horizontal scroll bar...
				hScrollBar.Thumb.GripColor = foreground.StartColor;

				hScrollBar.LeftButtonHighlight.ArrowColor = foreground.StartColor;
				hScrollBar.ThumbHighlight.GripColor = foreground.StartColor;
				hScrollBar.LeftButton.ArrowColor = foreground.StartColor;
				hScrollBar.RightButton.ArrowColor = foreground.StartColor;
				hScrollBar.RightButtonHighlight.ArrowColor = foreground.StartColor;
			}
		}

		/// <summary>
		/// Works like the foreground method, but sets the fill Color of every track, button and
		/// thumb object, in both normal and highlight states, to the brush's StartColor.
		/// </summary>
		public static void SetupCustomScrollbarBackgroundColor(SmartGrid grid, bool customize, BrushCF background)
		{
			if (!customize || (background == null))
			{
				return;
			}

			// With the shared objects from SetupCustomScrollbarsForColoring, several of these
			// assignments write to the same object. Each one is still needed when the bars were
			// built another way.
			VScrollBar vScrollBar = (VScrollBar)grid.VScrollBar;
			if (vScrollBar != null)
			{
				vScrollBar.DownButton.Color = background.StartColor;
				vScrollBar.Thumb.Color = background.StartColor;
				vScrollBar.LowTrack.Color = background.StartColor;
				vScrollBar.ThumbHighlight.Color = background.StartColor;
				vScrollBar.HighTrackHighlight.Color = background.StartColor;
				vScrollBar.UpButton.Color = background.StartColor;
				vScrollBar.UpButtonHighlight.Color = background.StartColor;
				vScrollBar.HighTrack.Color = background.StartColor;
				vScrollBar.LowTrackHighlight.Color = background.StartColor;
				vScrollBar.DownButtonHighlight.Color = background.StartColor;
			}

			HScrollBar hScrollBar = (HScrollBar)grid.HScrollBar;
			if (hScrollBar != null)
			{
				hScrollBar.LeftButton.Color = background.StartColor;
				hScrollBar.RightButton.Color = background.StartColor;
				hScrollBar.RightButtonHighlight.Color = background.StartColor;
				hScrollBar.LowTrack.Color = background.StartColor;
				hScrollBar.Thumb.Color = background.StartColor;
				hScrollBar.ThumbHighlight.Color = background.StartColor;
				hScrollBar.HighTrackHighlight.Color = background.StartColor;
				hScrollBar.LowTrackHighlight.Color = background.StartColor;
				hScrollBar.HighTrack.Color = background.StartColor;
				hScrollBar.LeftButtonHighlight.Color = background.StartColor;
			}
		}
	}
}
