/*
 * Hosts a roller panel and forwards title, colour, font, friction and loop-scroll settings to it
 * through the IRollerPanelBase interface. Most properties read and write the hosted control
 * directly. Loop scrolling is the exception: it is kept in a field and pushed to the panel only
 * once the host is initialized, and again from a queued call after the window handle exists. The
 * host and the hosted control follow each other's size so that the two stay the same size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.ProjectOutput;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.RollerPanel
{
	[CopyToOutput("Resco.Core.CF3.dll")]
	[CopyToOutput("Resco.UIElements.CF3.dll")]
	[CopyToOutput("Resco.UIElements.Controls.CF3.dll")]
	public abstract class RollerPanelHostBaseCF : RescoHostCF
	{
		public const double MinimumTouchScrollFriction = 1.0;

		public const double MaximumTouchScrollFriction = 50000.0;

		/// <summary>
		/// Holds the loop-scroll setting until the hosted panel can accept it; see
		/// IsLoopScrollEnabled and SetInitialValuesAfterHandleCreated.
		/// </summary>
		protected bool m_IsLoopScrollEnabled;

		private IRollerPanelBase RollerPanel
		{
			get
			{
				return (IRollerPanelBase)this.HostedControl;
			}
		}

		public Color SelectedForeground
		{
			get
			{
				return this.RollerPanel.SelectedForeground;
			}
			set
			{
				this.RollerPanel.SelectedForeground = value;
			}
		}

		public Color TitleBackground
		{
			get
			{
				return this.RollerPanel.TitleBackground;
			}
			set
			{
				this.RollerPanel.TitleBackground = value;
			}
		}

		public Color TitleForeground
		{
			get
			{
				return this.RollerPanel.TitleForeground;
			}
			set
			{
				this.RollerPanel.TitleForeground = value;
			}
		}

		public bool IsTitleVisible
		{
			get
			{
				return this.RollerPanel.IsTitleVisible;
			}
			set
			{
				this.RollerPanel.IsTitleVisible = value;
			}
		}

		public int TouchScrollFriction
		{
			get
			{
				return this.RollerPanel.TouchScrollFriction;
			}
			set
			{
				// The int value is checked against the double bounds, and anything outside 1 to
				// 50000 is silently ignored. For example, setting 0 or 60000 leaves the current
				// friction in place.
				if (this.RollerPanel.TouchScrollFriction == value)
				{
					return;
				}
				if (value < MinimumTouchScrollFriction)
				{
					return;
				}
				if (value > MaximumTouchScrollFriction)
				{
					return;
				}
				this.RollerPanel.TouchScrollFriction = value;
			}
		}

		public bool IsLoopScrollEnabled
		{
			get
			{
				return this.m_IsLoopScrollEnabled;
			}
			set
			{
				this.m_IsLoopScrollEnabled = value;
				// Before initialization the setting is only stored, and
				// SetInitialValuesAfterHandleCreated applies it later.
				if (this.m_IsInitialized)
				{
					this.RollerPanel.IsLoopScrollEnabled = this.m_IsLoopScrollEnabled;
				}
			}
		}

		public Font TitleFont
		{
			get
			{
				return this.RollerPanel.TitleFont;
			}
			set
			{
				this.RollerPanel.TitleFont = value;
			}
		}

		public RollerPanelHostBaseCF()
		{
			this.FontSize = 9.0;
			// This forwards to the hosted panel, so HostedControl must already exist when this
			// constructor body runs.
			this.IsTitleVisible = false;
			this.HostedControl.Resize += new EventHandler(this.rollerPanel_Resize);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Queued with BeginInvoke so the stored loop-scroll setting reaches the panel after
			// handle creation has finished.
			base.BeginInvoke(new Action(this.SetInitialValuesAfterHandleCreated));
		}

		private void rollerPanel_Resize(object sender, EventArgs e)
		{
			// Off WinCE the host takes the hosted control's size. The derived OnResize copies the
			// host size back, so both settle on the same values.
			if (!PeldevioApplication.IsWinCEPlatform)
			{
				base.Width = this.HostedControl.Width;
				base.Height = this.HostedControl.Height;
			}
			this.HostedControl.Invalidate();
		}

		protected override void SetFont(Font newFont)
		{
			// The title gets its own copy of the requested font.
			this.RollerPanel.TitleFont = (newFont.Clone() as Font);
			Font component;
			try
			{
				// The item font keeps the requested face and style but is always size 25. If
				// CreateFont throws ArgumentException, the panel keeps its previous item font.
				component = TextMeasurementHelper.CreateFont(this.FontName, Convert.ToInt32(25), this.IsBold, this.IsItalic, this.IsUnderline);
				this.HostedControl.Font = component;
			}
			catch (ArgumentException)
			{
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.HostedControl != null)
				{
					this.HostedControl.Resize -= new EventHandler(this.rollerPanel_Resize);
				}
			}
			base.Dispose(disposing);
		}

		private void SetInitialValuesAfterHandleCreated()
		{
			this.RollerPanel.IsLoopScrollEnabled = this.m_IsLoopScrollEnabled;
		}
	}
}
