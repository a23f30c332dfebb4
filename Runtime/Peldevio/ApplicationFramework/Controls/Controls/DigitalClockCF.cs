/*
 * Shows the current local time as text, refreshed by a Windows Forms timer that calls UpdateTime
 * every 1000 ms. UpdateTime formats the lazily resolved date-time service's local time through
 * DateTimeStringHelper. Changing DisplayFormat, ShowSeconds or ShowDayOfWeek rebuilds the string
 * at once. Storing the string invalidates the control, so every update leads to a repaint.
 * Painting sizes the control from the measured text while its width is zero, then draws the bevel,
 * border, fill and text in that order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	public class DigitalClockCF : TextBase
	{
		private const int HorizontalBorderThickness = 3;
		/// <summary>
		/// A fixed vertical allowance that CalculateSize adds to the height and DrawText subtracts
		/// again, whatever BorderThickness holds.
		/// </summary>
		private const int VerticalBorderThickness = 2;
		private const int HorizontalPadding = 3;
		private const int VerticalPadding = 3;

		/// <summary>
		/// Returned by BorderThickness when the base has no value, so the layout arithmetic can
		/// read Left, Right, Top and Bottom without a null check.
		/// </summary>
		private static readonly ThicknessCF NoBorderThickness = new ThicknessCF(0, 0, 0, 0);

		/// <summary>
		/// The service is resolved lazily here; its Value is first read by UpdateTime, inside the
		/// private constructor.
		/// </summary>
		public DigitalClockCF()
			: this(ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
		{
		}

		private DigitalClockCF(Core.Api.Utilities.ILazy<IDateTimeEditService> dateTimeService)
		{
			m_dateTimeService = dateTimeService;
			TextHorizontalAlignment = "Center";
			TextVerticalAlignment = "Center";

			timer = new Timer();
			timer.Tick += new EventHandler(timer_Tick);
			timer.Enabled = true;
			// Filling the string here gives Text a value before the first tick arrives.
			UpdateTime();
		    timer.Interval = 1000;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (timer != null)
					timer.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Properties

		#region Override properties

		private string TimeString
		{
			get { return dateTimeString; }
			set
			{
				dateTimeString = value;
				// Each new string invalidates the control, so the once-a-second update causes a
				// repaint.
				Invalidate();
			}
		}

		public override ThicknessCF BorderThickness
		{
			get { return base.BorderThickness ?? NoBorderThickness; }
			set { base.BorderThickness = value; }
		}

		/// <summary>
		/// Gets or sets the text associated with the control. Display format depends on <see cref="DisplayFormat"/>.
		/// </summary>
		[PeldevioLocalizable(false), PeldevioBrowsable(false)]
		public override string Text
		{
			get { return TimeString; }
			// Assignments are discarded; the displayed text always comes from TimeString.
			set { }
		}

		[PeldevioBrowsable(false), PeldevioDefaultValue("Center")]
		public override string TextHorizontalAlignment
		{
			get
			{
				return base.TextHorizontalAlignment;
			}
			set
			{
				base.TextHorizontalAlignment = value;
			}
		}

		[PeldevioBrowsable(false), PeldevioDefaultValue("Center")]
		public override string TextVerticalAlignment
		{
			get
			{
				return base.TextVerticalAlignment;
			}
			set
			{
				base.TextVerticalAlignment = value;
			}
		}

		#endregion

		/// <summary>
		/// Gets or sets the display format of the displayed time. For date time related items only.
		/// </summary>
		public DateTimeDisplayFormat DisplayFormat
		{
			get { return m_displayFormat; }
			set
			{
				// The string is rebuilt at once rather than on the next tick, so a format change
				// shows without delay.
				m_displayFormat = value;
				UpdateTime();
			}
		}

		/// <summary>
		/// Indicates whether to show seconds in the time display.
		/// </summary>
		public bool ShowSeconds
		{
			get { return m_showSeconds; }
			set
			{
				m_showSeconds = value;
				UpdateTime();
			}
		}

		/// <summary>
		/// Indicates whether to show the day of week in the time display.
		/// </summary>
		public bool ShowDayOfWeek
		{
			get { return m_showDayOfWeek; }
			set
			{
				m_showDayOfWeek = value;
				UpdateTime();
			}
		}

		#endregion

		#region Event handler

		private void timer_Tick(object sender, EventArgs e)
		{
			UpdateTime();
		}

		#endregion

		#region Private methods

		private void UpdateTime()
		{
			// Value is read on every call, so the service is resolved on the first update.
			TimeString = DateTimeStringHelper.CreateTimeString(m_dateTimeService.Value.LocalTime, DisplayFormat, ShowSeconds, ShowDayOfWeek);
		}

		private void CalculateSize(OffscreenGraphics offscreenGraphics)
		{
			// On Windows CE the text is measured against the current width; elsewhere it is
			// measured without a width limit.
			SizeF size = Environment.OSVersion.Platform == PlatformID.WinCE ? TextMeasurementHelper.MeasureString(TimeString, Width, Font) : TextMeasurementHelper.MeasureString(TimeString, Font);
			// For example, a measured height of 14.6 gives 14 + 1 + 2 + 3 = 20.
			Height = (int)size.Height + 1 + VerticalBorderThickness + VerticalPadding;
			// The width adds one pixel for truncation plus everything DrawText subtracts from it.
			Width = (int)size.Width + 1 + (int)(BorderThickness.Left + BorderThickness.Right) + HorizontalPadding * 2
				+ (Environment.OSVersion.Platform == PlatformID.WinCE ? FontSizePixels / 2 : 0);
		}

		private void DrawText(OffscreenGraphics offscreenGraphics)
		{
			var isWinCE = Environment.OSVersion.Platform == PlatformID.WinCE;
			// On Windows CE the text starts a quarter font size in, which centres it in the extra
			// half font size that CalculateSize added.
			var x = Left + (int)BorderThickness.Left + HorizontalPadding + (isWinCE ? FontSizePixels / 4 : 0);
			var y = Top + (int)BorderThickness.Top + VerticalPadding;
			// With the example widths (measured 50.7, borders 1+1, padding 3, font 12 on CE giving
			// Width 65), this is 65 - 2 - 6 - 6 = 51, the truncated width plus one.
			var width = Width - (int)(BorderThickness.Left + BorderThickness.Right) - HorizontalPadding * 2 - (isWinCE ? FontSizePixels / 2 : 0);
			var height = Height - (int)(BorderThickness.Top + BorderThickness.Bottom) - VerticalPadding - VerticalBorderThickness;
			var fontBrush = offscreenGraphics.CreateSolidBrush(Foreground);

			offscreenGraphics.DrawString(TimeString, Font, fontBrush
				, new RectangleF(x, y, width, height), StringFormat);
		}

		#endregion

		#region Overriden rendering stack

		public override void OnPaint(OffscreenGraphics offscreenGraphics)
		{
			if (!Visible)
				return;

			// The control is auto-sized only while Width is 0, so a later, longer string does not
			// resize it.
			if (Width == 0 && !IsInitializing)
			{
				CalculateSize(offscreenGraphics);
			}

			base.OnPaint(offscreenGraphics);

			// Text is drawn last so that the fill does not cover it.
			DrawBevel(offscreenGraphics);
			DrawBorder(offscreenGraphics);
			DrawFill(offscreenGraphics);
			DrawText(offscreenGraphics);
		}

		#endregion

		#region Private Fields

		private string dateTimeString;
		private readonly System.Windows.Forms.Timer timer;
		private DateTimeDisplayFormat m_displayFormat;
		private bool m_showSeconds;
		private bool m_showDayOfWeek;
		private readonly Core.Api.Utilities.ILazy<IDateTimeEditService> m_dateTimeService;

		#endregion
	}
}
