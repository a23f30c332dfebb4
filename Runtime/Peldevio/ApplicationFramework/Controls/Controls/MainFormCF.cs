/*
 * Hosts the application's screens inside a single WinForms main window and exposes it through
 * IMainScreen. SetStartScreen sizes and styles the window from project settings, then adds the
 * first screen as a child control. Once the form loads, a 50 ms timer drives data item refreshes
 * and a 5 s timer polls for a USB mouse. Screen paints and the load are relayed to IMainScreen
 * subscribers through private events. Disposing the form marks the application as shutting down
 * and stops the refresh timer.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Data;
using BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun;
using Peldevio.ApplicationFramework.Common.Runtime;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Settings;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	public class MainFormCF : Form, IMainScreen
	{
		/// <summary>
		/// Shared by the static tick handler; it is true while the cursor is hidden and false once
		/// it has been shown again.
		/// </summary>
		private static bool visibleMouse;
		/// <summary>
		/// Holds the project title plus " - ". It stays null when the project title is empty, so
		/// window captions then show only the screen title.
		/// </summary>
		private readonly string MainScreenTitle;
		private Timer timerRefreshData;
		private Timer mouseSensorTimer;

		#region IMainScreen Members

		ScreenBorderStyle IMainScreen.ScreenBorderStyle
		{
			get
			{
				return ScreenBorderStyle;
			}
			set
			{
				ScreenBorderStyle = value;
			}
		}

		Point IMainScreen.ContentLocation
		{
			get { return this.PointToScreen(new Point(0, 0)); }
		}

		Size IMainScreen.Size
		{
			get { return new Size(this.Width, this.Height); }
		}

		IntPtr IMainScreen.WindowHandle
		{
			[DebuggerStepThrough]
			get
			{
				return this.WindowHandle;
			}
		}

		/// <summary>
		/// When the project title is empty, the constructor returns before the cursor check, so the
		/// startup mouse handling runs only with a title set and only on Windows CE.
		/// </summary>
		public MainFormCF()
		{
			this.Name = "MainFormCF";
			ISettings settings = GlobalsBase.Instance;
			if (!string.IsNullOrEmpty(settings.ProjectSettings.MainScreenTitle))
			{
				this.MainScreenTitle = settings.ProjectSettings.MainScreenTitle + " - ";
			}
			else
			{
				return;
			}
			if (Environment.OSVersion.Platform != PlatformID.WinCE)// only on Windows CE
				return;

			visibleMouse = false;
			ShowHideMouseHandling();
		}

		event EventHandler IMainScreen.Shown
		{
			add
			{
				Shown += value;
			}
			remove
			{
				Shown -= value;
			}
		}

		event EventHandler IMainScreen.OnPainted
		{
			add
			{
				OnPainted += value;
			}
			remove
			{
				OnPainted -= value;
			}
		}

		protected virtual IntPtr WindowHandle
		{
			get
			{
				// Reading Handle on a disposed form throws ObjectDisposedException, so callers get
				// IntPtr.Zero instead.
				if (IsDisposed)
				{
					return IntPtr.Zero;
				}
				return Handle;
			}
		}

		private event EventHandler Shown;

		private event EventHandler OnPainted;

		void IMainScreen.SetStartScreen(IScreen screen)
		{
			SetStartScreen((Form)screen);
		}

		void IMainScreen.AddScreen(IScreen screen)
		{
			AddScreen((Form)screen);
		}

		void IMainScreen.Repaint()
		{
			this.Refresh();
		}

		void IMainScreen.Focus()
		{
			this.Focus();
		}

		void IMainScreen.MemoryIntensiveUpdate()
		{
		}

		#endregion

		public void ClearPreviousScreen()
		{
		}

		/// <summary>
		/// The timers start only after the base load, and Shown subscribers are notified last, once
		/// refreshing is already running.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			StartDataItemRefreshTimer();
			StartMouseSensorTimer();
			NotifyShown();
		}

		protected override void Dispose(bool disposing)
		{
			if (IsDisposed)
			{
				return;
			}
			if (disposing)
			{
				// The shutdown flag is set before the refresh timer is stopped, and only on an
				// explicit dispose; the IsDisposed guard keeps a second call from repeating this.
				PeldevioApplication.IsShuttingDown = true;
				DisposeTimerRefreshData();
			}
			base.Dispose(disposing);
		}

		private static void timeRefreshDataTick(object sender, EventArgs e)
		{
			DataItemProxyFactory.Instance.RefreshDataItems();
		}

		private static void CheckVisibilityOfMouse(object sender, EventArgs e)
		{
			// Polling only acts while the cursor is hidden, so after a mouse is detected and the
			// cursor is shown, later ticks do nothing.
			if (!visibleMouse)
			{
				return;
			}
			ShowHideMouseHandling();
		}

		private static void ShowHideMouseHandling()
		{
			if (BeHwApiEx.IsTrinity)
			{
				INativeAPI api = ServiceContainerCF.GetService<INativeAPI>();
				if (api != null)
				{
					IntPtr touchpanelMouseEvent = IntPtr.Zero;
					// CreateEvent with a name opens the event if it already exists, so the handle
					// refers to the shared "StdUSBMouseUsed" event. It is created manual-reset and
					// unsignaled.
					touchpanelMouseEvent = api.CreateEvent(IntPtr.Zero, true, false, "StdUSBMouseUsed");
					// A zero timeout only tests the state, and a result of 0 means the event is
					// signaled, so a mouse is in use and the cursor is shown.
					if (api.WaitForSingleObject(touchpanelMouseEvent, 0) == 0)
					{
						Cursor.Show();
						visibleMouse = false;
					}
					else if (!visibleMouse)
					{
						Cursor.Hide();
						visibleMouse = true;
					}
					api.CloseHandle(touchpanelMouseEvent);
				}
			}
		}

		private void StartDataItemRefreshTimer()
		{
			this.timerRefreshData = new Timer();
			// At 50 ms, data items are refreshed about 20 times per second on the UI thread.
			this.timerRefreshData.Interval = 50;
			this.timerRefreshData.Tick += timeRefreshDataTick;
			this.timerRefreshData.Enabled = true;
		}

		private void DisposeTimerRefreshData()
		{
			if (this.timerRefreshData != null)
			{
				this.timerRefreshData.Enabled = false;
				this.timerRefreshData.Dispose();
				this.timerRefreshData = null;
			}
		}

		private void AddScreen(Form screen)
		{
			// The Contains check makes adding the same screen twice a no-op, which also leaves the
			// caption unchanged.
			if (!base.Controls.Contains(screen))
			{
				this.SuspendLayout();
				{
					ScreenRendered(screen);
					UpdateScreenTitle(screen);
					base.Controls.Add(screen);
				}
				this.ResumeLayout(false);
			}
		}

		private void UpdateScreenTitle(Form screen)
		{
			Text = MainScreenTitle + ((IScreen)screen).ScreenTitle;
		}

		// ReportAsTopLevel is a protected property of Form class. It does not exist in .NET!
		// This is best way we can achieve same result.
		private void ScreenRendered(Form screen)
		{
			//ReportAsTopLevel should be true in emulator and its default value is true.
			//Setting ReportAsTopLevel a falues doesn't have no influence on emulator, but we don't want to report them as TopLevel windows;
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return;
			}
			// On the desktop, WinForms refuses to add a top-level form as a child control, so
			// TopLevel is cleared through reflection before Controls.Add.
			PropertyInfo property = screen.GetType().GetProperty("TopLevel");
			if (property == null)
			{
				return;
			}
			property.SetValue(screen, false, null);
		}

		private void ForceScreenHandleCreation(Form screen)
		{
			// Reading Handle forces the main window's handle to exist before the child screen is
			// shown inside it.
			IntPtr handle = this.Handle;
			screen.Show();
		}

		private void SetStartScreen(Form screen)
		{
			//Since CF 3.5 AutoSize property doesn't exist anymore so we can't set MainScreen size.
			//Instead of that we set ClientSize.
			PropertyInfo startPositionProperty = default;

			ISettings settings = GlobalsBase.Instance;
			IProjectRunTimeSettings projSettings = settings.ProjectSettings;
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				ScreenBorderStyle = ScreenBorderStyle.None;
				WindowState = FormWindowState.Maximized;
				ControlBox = false;
			}
			else
			{
				ScreenBorderStyle = projSettings.BorderStyle;
				WindowState = FormWindowState.Normal;
				ControlBox = true;
				// StartPosition is set through reflection by parsing the enum name "CenterScreen"
				// against the property's own type.
				startPositionProperty = this.GetType().GetProperty("StartPosition");
				startPositionProperty.SetValue(this, Enum.Parse(startPositionProperty.PropertyType, "CenterScreen", false),
					null);
			}
			// The client area is sized rather than the window, so the borders chosen above add to
			// the outer size.
			ClientSize = projSettings.MainScreenSize;
			MaximizeBox = false;
			Font = ProjectUISettingsCF.Font;
			// The paint handler is attached before the screen is added, so its first paint already
			// reaches OnPainted subscribers.
			screen.Paint += OnScreenPaint;
			AddScreen(screen);
			ForceScreenHandleCreation(screen);
		}


		private FormBorderStyle ConvertScreenBorderStyle(ScreenBorderStyle style)
		{
			switch (style)
			{
				case ScreenBorderStyle.FixedDialog:
					return FormBorderStyle.FixedDialog;
				case ScreenBorderStyle.FixedSingle:
					// FixedSingle maps to Fixed3D here, and the reverse conversion maps Fixed3D
					// back to FixedSingle, so these values round-trip.
					return FormBorderStyle.Fixed3D;
				case ScreenBorderStyle.FixedToolWindow:
					return FormBorderStyle.FixedToolWindow;
				default:
					return FormBorderStyle.None;
			}
		}

		private ScreenBorderStyle ConvertScreenBorderStyle(FormBorderStyle style)
		{
			switch (style)
			{
				case FormBorderStyle.FixedDialog:
					return ScreenBorderStyle.FixedDialog;
				case FormBorderStyle.Fixed3D:
					return ScreenBorderStyle.FixedSingle;
				case FormBorderStyle.FixedToolWindow:
					return ScreenBorderStyle.FixedToolWindow;
				// Styles without a mapping, such as Sizable, read back as None, so reading and
				// then writing ScreenBorderStyle turns such a form borderless.
				default:
					return ScreenBorderStyle.None;
			}
		}

		private void NotifyShown()
		{
			// The handler is copied to a local so an unsubscribe between the null check and the
			// call cannot cause a null invocation.
			EventHandler shown = Shown;
			if (shown == null)
			{
				return;
			}
			shown(this, EventArgs.Empty);
		}

		private void NotifyOnPainted()
		{
			EventHandler onPainted = OnPainted;
			if (onPainted == null)
			{
				return;
			}
			onPainted(this, EventArgs.Empty);
		}

		private void StartMouseSensorTimer()
		{
			this.mouseSensorTimer = new Timer();
			this.mouseSensorTimer.Interval = 5000;
			this.mouseSensorTimer.Tick += CheckVisibilityOfMouse;
			this.mouseSensorTimer.Enabled = true;
		}

		private void OnScreenPaint(object sender, PaintEventArgs e)
		{
			NotifyOnPainted();
		}

		private ScreenBorderStyle ScreenBorderStyle
		{
			get
			{
				return this.ConvertScreenBorderStyle(this.FormBorderStyle);
			}
			set
			{
				this.FormBorderStyle = this.ConvertScreenBorderStyle(value);
			}
		}
	}
}
