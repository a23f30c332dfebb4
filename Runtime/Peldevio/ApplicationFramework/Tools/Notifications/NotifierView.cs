/*
 * Shows the notifier service's notifications in a borderless, rounded, slightly transparent
 * window, with the drawing done by a NotificationBar. The window subscribes to the service's
 * ListChanged event and moves each change onto the UI thread. Each notification is measured from
 * its message text and bitmap, and those sizes are summed into a window size. The window is then
 * placed from the alarm indicator's start position, unless the user has dragged it. When the
 * indicator allows, mouse events drag the window, and a size update that arrives during a drag
 * waits until the drag ends.
 */
using Core.Api.Notification;
using Core.Api.Service;

using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Settings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Runtime;

using log4net;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

using Button = System.Windows.Forms.Button;
using Cursors = System.Windows.Forms.Cursors;
using DockStyle = System.Windows.Forms.DockStyle;
using FormBorderStyle = System.Windows.Forms.FormBorderStyle;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using PanelForm = System.Windows.Forms.Panel;
using PictureBoxSizeMode = System.Windows.Forms.PictureBoxSizeMode;
using ListChangedType = System.ComponentModel.ListChangedType;

using PaintEventArgs = System.Windows.Forms.PaintEventArgs;
using WinForms = System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.Notifications
{
	public sealed class NotifierView : WinForms.Form
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(NotifierService));
		internal const int StateThree = 3;
		internal const int StateFour = 4;
		internal const int StateFive = 5;

		/// <summary>
		/// MinWidth and MinHeight are the smallest size OnResize allows and the size ResetSize
		/// shrinks to. NotificationHeightBase is the starting height before each notification's
		/// height is added in CalculateRequiredSize.
		/// </summary>
		private const int MinWidth = 36;
		private const int MinHeight = 30;
		private const int NotificationHeightBase = 40;

		private readonly INotifierService notifierService;
		private readonly IAlarmIndicator alarmIndicator;
		private readonly NotificationBar painter;
		private readonly INativeAPI service;
		private readonly IMultiLanguageServiceCF multiLanguageService;

		/// <summary>
		/// This is set once in the constructor: 9 for the TCIGroup terminal group, otherwise the
		/// form's own font size. UpdatePaintableResources uses it for every font it builds.
		/// </summary>
		float fontSize;
		private bool isMoving;
		private bool isSizeUpdatePending;
		/// <summary>
		/// This holds the mouse position in screen coordinates at the last drag step, so each move
		/// applies only the distance since the previous step.
		/// </summary>
		private Point lastMouseDownPosition;
		/// <summary>
		/// This is the form location tracked during a drag. While it is non-empty, UpdateLocation
		/// leaves the window where the user put it.
		/// </summary>
		private Point newPosition;
		/// <summary>
		/// This is the last size passed to SetSize. SetLocation uses it to place the window, and
		/// RequiredSize returns it.
		/// </summary>
		private Size recommendedSize;
		private WinForms.PictureBox pictureBox;
		private PanelForm panel;
		private IContainer components;

		/// <summary>
		/// BeginInvoke uses this delegate to carry the fetched notification and change type to the
		/// UI thread.
		/// </summary>
		private delegate void NotificationInvoker(INotification? notification, ListChangedType listChangedType);

		#region DLL IMPORTS
		/// <summary>
		/// OnResize uses the returned region handle only long enough to build the form's Region,
		/// then frees it with DeleteObject.
		/// </summary>
		[DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
		private static extern IntPtr CreateRoundRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect,
			int nWidthEllipse, int nHeightEllipse);

		[DllImport("Gdi32.dll", EntryPoint = "DeleteObject")]
		private static extern bool DeleteObject(IntPtr hObject);
		#endregion

		/// <summary>
		/// The order matters here. CreatePictureBox must run before NotificationBar is built,
		/// because the painter receives pictureBox and panel. Both services must be assigned before
		/// the measuring and positioning calls below use them. Event handlers are attached last, so
		/// no list change is handled before setup is complete.
		/// </summary>
		public NotifierView(INotifierService notifierService, IAlarmIndicator alarmIndicator)
		{
			this.service = ServiceContainerCF.GetService<INativeAPI>();
			this.multiLanguageService = ServiceContainerCF.GetService<IMultiLanguageServiceCF>();

			// create the notification picture panel
			this.CreatePictureBox();
			this.painter = new NotificationBar(notifierService, this.pictureBox, this.panel);
			this.alarmIndicator = alarmIndicator;
			this.notifierService = notifierService;
			this.InitializeComponent();

			this.ApplyResourcesOnForm();
			this.SetWindowStyle();

			this.AutoScroll = false;
			this.isSizeUpdatePending = false;
			this.isMoving = false;
			this.Opacity = 0.9;
#pragma warning disable CS8604 // Possible null reference argument.
			// If GlobalsBase.Instance is null, the comparison is false and the form's font size is
			// used.
			this.fontSize = ((ISettings?)GlobalsBase.Instance)?.ProjectSettings.TerminalGroup == TerminalGroup.TCIGroup
				? 9
				: this.Font.Size;
#pragma warning restore CS8604 // Possible null reference argument.

			// The painter font must exist first, because UpdateAllNotificationLooks measures text
			// with painter.TextFont, and CheckPositionRange then sums those measured sizes.
			this.UpdatePaintableResources();
			this.UpdateAllNotificationLooks();
			this.CheckPositionRange();

			this.notifierService.ListChanged += this.OnListChanged;
			this.multiLanguageService.LanguageChanged += this.OnMultilanguageServiceLanguageChanged;
		}

		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(NotifierView));
			this.SuspendLayout();
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = WinForms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, StringResolver.Resolve("", 62234));
			this.BackColor = Color.DarkGray;
			this.ControlBox = false;
			this.FormBorderStyle = FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = StringResolver.Resolve("", 62049);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// create the notification picture panel
		/// </summary>
		private void CreatePictureBox()
		{
			// create the picturebox
			this.pictureBox = new WinForms.PictureBox
			{
				SizeMode = PictureBoxSizeMode.StretchImage,
				BackColor = Color.Transparent
			};

			// A null settings object counts the same as TerminalStudio and gets the 128x128
			// picture size; every other terminal group gets 64x64.
			ISettings? settings = GlobalsBase.Instance;

			Size pictureBoxMaxSize = 
				settings == null || settings.ProjectSettings.TerminalGroup == TerminalGroup.TerminalStudio
				? new Size(128, 128)
				: new Size(64, 64);

			// Setting the same size as both maximum and minimum fixes the picture box at exactly
			// that size.
			this.pictureBox.MaximumSize = pictureBoxMaxSize;
			this.pictureBox.MinimumSize = pictureBoxMaxSize;
			// A press on the picture takes mouse capture and forwards the press to the alarm
			// indicator.
			this.pictureBox.MouseDown += this.OnMouseDown;

			// create the panel with a fixed size for the notification picture
			this.panel = new PanelForm
			{
				Size = pictureBoxMaxSize,
				Visible = false
			};

			this.pictureBox.Visible = false;

			// add the picturebox to the notification panel
			this.panel.Controls.Add(this.pictureBox);

			// add the notification panel to the notifier form
			this.Controls.Add(this.panel);
		}

		/// <summary>
		/// update the position from indicator_StartPosition unless the view has been moved by the user
		/// </summary>
		/// <returns>true if the position has changed</returns>
		public bool UpdateLocation()
		{
			// After the user has dragged the window, automatic placement is skipped and the method
			// reports no change.
			if (!this.newPosition.IsEmpty)
				return false;

			return this.SetLocation(this.alarmIndicator.StartPosition);
		}

		/// <summary>
		/// Returns false when there is no main screen yet, when the application is shutting down,
		/// or when the computed location equals the current one. The location comes from
		/// AlarmIconLayout using the main screen's content location, the configured screen size and
		/// recommendedSize, so SetSize should run first.
		/// </summary>
		public bool SetLocation(AlarmIconPosition position)
		{
			IScreenManager screen = ServiceContainerCF.GetServiceSafe<IScreenManager>();
			if (screen.MainScreen == null) return false;	// startup order error

			if (PeldevioApplication.IsShuttingDown)
				return false;

			Point screenLocation = screen.MainScreen.ContentLocation;

			var settings = ((ISettings)GlobalsBase.Instance).ProjectSettings;

			var newLocation = AlarmIconLayout.GetIconPosition(
				position, screenLocation, settings.MainScreenSize, this.recommendedSize);

			// if the locations are the same, there is nothing to do => don't set the Location
			if (this.Location == newLocation)
				return false;

			// set the location to the new value
			this.Location = newLocation;

			return true;
		}

		/// <summary>
		/// Reading this property is not free: it recalculates the size and reapplies size and
		/// location before returning.
		/// </summary>
		public Size RequiredSize
		{
			get
			{
				this.CheckPositionRange();
				return this.recommendedSize;
			}
		}

		/// <summary>
		/// force the form to size
		/// </summary>
		public void SetSize(Size size)
		{
			this.Invalidate();
			// recommendedSize keeps the requested value even when OnResize, triggered by the Size
			// assignment, raises the actual size to the minimums.
			this.recommendedSize = size;
			this.Size = size;
		}

		/// <summary>
		/// Every close request is cancelled, so the form stays alive until it is disposed.
		/// </summary>
		protected override void OnFormClosing(WinForms.FormClosingEventArgs e)
		{
			// if the form is going to be closed, cancel it
			e.Cancel = true;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// This releases the capture taken in OnMouseDown.
			this.Capture = false;

			base.OnMouseUp(e);

			if (this.isMoving)
			{
				this.HandleMouseReallyUp();
			}

			// The point is in form client coordinates. Only a release over the picture panel is
			// forwarded to the indicator.
			var child = this.GetChildAtPoint(e.Location);
			// We are interested in the notifier
			if (child == this.panel)
			{
				this.alarmIndicator.OnMouseUp(this, e);
			}

			// Focus returns to the owner after every mouse release, whether or not a drag
			// happened.
			this.SetFocusOnOwner();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// When dragging is disabled, this early return also skips base.OnMouseMove.
			if (!this.alarmIndicator.IsIconDraggable)
				return;

			// With the left button held, the first move starts a drag and later moves shift the
			// window. A move without the left button during a drag ends the drag, which covers a
			// release the form missed.
			if (e.Button == WinForms.MouseButtons.Left)
			{
				if (this.isMoving)
				{
					this.SetNewFormPosition(e);
				}
				else
				{
					this.StartMoving(e);
				}
			}
			else if (this.isMoving)
			{
				this.HandleMouseReallyUp();
			}

			base.OnMouseMove(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.components?.Dispose();
			}

			// The painter is disposed whatever the disposing flag is. The handlers below are
			// detached so the services stop calling into this form.
			this.painter.Dispose();

			if (this.notifierService != null)
			{
				this.notifierService.ListChanged -= this.OnListChanged;
			}

			if (this.multiLanguageService != null)
			{
				this.multiLanguageService.LanguageChanged -= this.OnMultilanguageServiceLanguageChanged;
			}

			if (this.pictureBox != null)
			{
				this.pictureBox.MouseDown -= this.OnMouseDown;
			}

			base.Dispose(disposing);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// The check is on the outer Height and Width, but the fix is applied to ClientSize.
			// For example, with Height 20 the client height is set to 30 and the width is kept.
			if (this.Height < MinHeight)
				this.ClientSize = new Size(this.ClientSize.Width, MinHeight);
			if (this.Width < MinWidth)
				this.ClientSize = new Size(MinWidth, this.ClientSize.Height);

			// A 20x20 ellipse rounds the corners. Region.FromHrgn builds its own Region, which is
			// why the GDI handle can be deleted right away.
			IntPtr rgn = CreateRoundRgn(0, 0, this.Width, this.Height, 20, 20);
			this.Region = Region.FromHrgn(rgn);
			DeleteObject(rgn);
		}

		#region PLAIN DRAWING
		/// <summary>
		/// Gets the graphics quality mode from the project settings.
		/// </summary>
		private static GraphicsQualityMode GetCorrectGraphicsObject()
		{
			// The setting is read on every paint, so a change takes effect on the next redraw.
			return ((ISettings)GlobalsBase.Instance).ProjectSettings.GraphicsQualityMode;
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			this.PrepareGraphics(e.Graphics);

			this.painter.DrawBackground(e.Graphics, this.ClientRectangle, this.alarmIndicator.IsDarkMode);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			this.PrepareGraphics(e.Graphics);

			this.painter.DrawNotifications(e.Graphics, this.ClientRectangle, this.alarmIndicator.IsDarkMode);
		}

		private void OnMouseDown(object? sender, EventArgs e)
		{
			this.Capture = true;
			this.alarmIndicator.OnMouseDown(this, e);
		}

		private void PrepareGraphics(Graphics graphics)
		{
			// AntiAlias is the default; any quality mode other than Automatic switches to
			// ClearTypeGridFit.
			graphics.TextRenderingHint = TextRenderingHint.AntiAlias;

			if (GetCorrectGraphicsObject() != GraphicsQualityMode.Automatic)
				graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
		}
		#endregion

		#region CHANGE FORM AFTER LAUNCH
		private void UpdatePaintableResources()
		{

#pragma warning disable CS8604 // Possible null reference argument.
			// A new Font is built from the project UI font family and style plus fontSize;
			// language changes call this again.
			this.painter.SetFont(new Font
				(
					ProjectUISettingsCF.FontFamilyName,	// get name from project UI settings
					this.fontSize,
					ProjectUISettingsCF.FontStyle   // get style from project UI settings
				 ));
#pragma warning restore CS8604 // Possible null reference argument.
		}
		#endregion
		/// <summary>
		/// if the Runtime language has changed, the resource needs to be re-evaluated
		/// so the font of the paintable items is updated
		/// </summary>
		private void OnMultilanguageServiceLanguageChanged(object? sender, EventArgs e)
		{
			// update loaded language resources for paintable items
			this.UpdatePaintableResources();

			// refresh changes
			this.Refresh();
		}

		private void SetWindowStyle()
		{
			// WinCE gets the window-long style change; every other platform gets the
			// reflection-based setting.
			if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				this.SetWindowsCEStyle();
			}
			else
			{
				this.SetWindowsEmbeddedStyle();
			}
		}

		private void SetWindowsCEStyle()
		{
			// The extended style is read, one bit is ORed in, and the result is written back, so
			// existing style bits are kept.
			IntPtr oldStyle = this.service.GetWindowLong(this.Handle, GWL_STYLE.GWL_EXSTYLE);
			var newStyle = oldStyle.ToInt64() | 0x04000000L;
			this.service.SetWindowLong(this.Handle, GWL_STYLE.GWL_EXSTYLE, new IntPtr(newStyle));
		}

		#region PRIVATE METHODS
		private void SetWindowsEmbeddedStyle()
		{
			// If the property is not found, the null-conditional call makes this a no-op.
			var showWithoutActivationProperty = this.GetType().GetProperty("ShowWithoutActivation");
			showWithoutActivationProperty?.SetValue(this, false, null);
		}

		/// <summary>
		/// Example: the last point is (100,100) and the current point is (110,105). The drift is
		/// (-10,-5), so newPosition moves by +10,+5 and the window follows the pointer.
		/// </summary>
		private void SetNewFormPosition(MouseEventArgs e)
		{
			var currentMousePosition = this.PointToScreen(new Point(e.X, e.Y));

			var oldMousePosition = this.lastMouseDownPosition;
			var mouseDrift = new Point(
				oldMousePosition.X - currentMousePosition.X,
				oldMousePosition.Y - currentMousePosition.Y);

			this.newPosition = new Point(
				this.newPosition.X - mouseDrift.X,
				this.newPosition.Y - mouseDrift.Y);

			this.lastMouseDownPosition = currentMousePosition;

			this.Location = this.newPosition;
		}

		private void StartMoving(MouseEventArgs e)
		{
			this.lastMouseDownPosition = this.PointToScreen(new Point(e.X, e.Y));
			// Starting from the current Location makes newPosition non-empty, which turns off
			// automatic placement in UpdateLocation.
			this.newPosition = this.Location;
			this.isMoving = true;
		}

		private void HandleMouseReallyUp()
		{
			this.isMoving = false;

			// A size change that arrived during the drag is applied now, once the window has
			// stopped moving.
			if (this.isSizeUpdatePending)
			{
				this.CheckPositionRange();
			}

			this.Invalidate();
		}

		private void SetFocusOnOwner()
		{
			this.notifierService?.SetFocusOnOwner();
		}

		private void OnListChanged(object? sender, ListChangedEventArgs e)
		{
			ListChangedType listChanged = e.ListChangedType;

			INotification? notifierItem = null;

			// A notification is fetched only for adds and changes. An index that is out of range
			// leaves it null, which later triggers a re-measure of all notifications.
			if (listChanged == ListChangedType.ItemAdded || listChanged == ListChangedType.ItemChanged)
			{
				try
				{
					notifierItem = this.notifierService.GetNotification(e.NewIndex);
				}
				catch (ArgumentOutOfRangeException)
				{
				}
			}

			// The event may come from another thread. BeginInvoke queues the update on the UI
			// thread without waiting, while the notification was already fetched on the raising
			// thread.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new NotificationInvoker(this.UpdateNotifierView), notifierItem, listChanged);
				return;
			}
			this.UpdateNotifierView(notifierItem, listChanged);
		}

		private void UpdateNotifierView(INotification? notification, ListChangedType listChanged)
		{
			// A null notification re-measures every notification. Reset shrinks the window to its
			// minimum and returns without recalculating. Other change types, such as deletions,
			// skip measuring but still recalculate size and location.
			switch (listChanged)
			{
				case ListChangedType.ItemAdded:
				case ListChangedType.ItemChanged:
					if (notification == null)
						this.UpdateAllNotificationLooks();
					else
						this.SetChangedNotificationLook(notification);
					break;
				case ListChangedType.Reset:
					this.ResetSize();
					return;
			}

			// During a drag, the recalculation is only flagged and is carried out when
			// HandleMouseReallyUp runs.
			if (this.isMoving)
			{
				this.isSizeUpdatePending = true;
				return;
			}
			this.CheckPositionRange();
		}

		/// <summary>
		/// This assigns Size directly and bypasses SetSize, so recommendedSize keeps its previous
		/// value.
		/// </summary>
		void ResetSize()
			=> this.Size = new Size(MinWidth, MinHeight);
		
		/// <summary>
		/// This height is used for a notification whose measured height is zero.
		/// </summary>
		const int DefaultNotificationHeight = 30;
		/// <summary>
		/// Resize and change the location of the notifier view
		/// </summary>
		private void CheckPositionRange()
		{
			// Size is applied before location because SetLocation places the window using
			// recommendedSize.
			Size size = RecalculateSizeAndLocation();
			this.SetSize(size);
			this.UpdateLocation();
		}

		private Size RecalculateSizeAndLocation()
		{
			var notifications = this.notifierService.Notifications.ToList();

			var size = CalculateRequiredSize(notifications, NotificationBar.IsGif);
			return size;
		}

		/// <summary>
		/// Example: with sizes 120x25 and 80x0, the height is 40+25+30=95 and the width is the
		/// largest of 36, 120 and 80, giving 120x95. Null entries are skipped. If the list has
		/// exactly one notification and its bitmap passes firstRuleChecks (IsGif here), that
		/// notification's own size is used as is, with no base height or minimums.
		/// </summary>
		internal static Size CalculateRequiredSize(
			IReadOnlyList<INotification> notifications, Func<Bitmap, bool> firstRuleChecks)
		{
			int height = NotificationHeightBase;
			int width = MinWidth;

			foreach (INotification? details in notifications)
			{
				if (details == null)
					continue;

				height += details.Size.Height != 0 ? details.Size.Height : DefaultNotificationHeight;

				if (width >= details.Size.Width) 
					continue;

				width = details.Size.Width;
			}
			height = Math.Max(height, MinHeight);

			if (notifications.Count == 1)
			{
				INotification? singleNotificationOfPossibleInterest = notifications[0];
				if (singleNotificationOfPossibleInterest != null && 
					firstRuleChecks.Invoke(singleNotificationOfPossibleInterest.Bitmap))
				{
					var singleNotificationSize = singleNotificationOfPossibleInterest.Size;
					width = singleNotificationSize.Width;
					height = singleNotificationSize.Height;
				}
			}

			return new Size(width, height);
		}

		private void UpdateAllNotificationLooks()
		{
			// Each notification goes through the same measuring rules, which skip those whose size
			// is already fixed.
			foreach (INotification notificationDetail in this.notifierService.Notifications)
			{
				this.SetChangedNotificationLook(notificationDetail);
			}
		}

		private void SetChangedNotificationLook(INotification notification)
		{
			// a size that is already set is kept, unless the notification is resized automatically
			var previouslySetSize = notification.Size;
			if (!previouslySetSize.IsEmpty && !notification.AutomaticResizing) return;

			SizeF recommended;

			// The message is measured with the painter's text font on a temporary form Graphics. A
			// null or empty message counts as 0x0.
			if (!string.IsNullOrEmpty(notification.Message))
			{
				using Graphics graphics = this.CreateGraphics();
				recommended = graphics.MeasureString(notification.Message, this.painter.TextFont);
			}
			else
			{
				recommended = new SizeF(0, 0);
			}

			recommended.Width += 3;

			if (notification.Bitmap == null)
			{
				// ToSize truncates the fractions, so 52.7x14.3 becomes 52x14.
				notification.Size = recommended.ToSize();
				return;
			}

			var isGif = NotificationBar.IsGif(notification.Bitmap);

			// For a GIF, the text size is replaced by the fixed picture box size plus 5 pixels of
			// width. For example, a 64x64 box gives 69x64.
			if (isGif)
			{
				var pictureBoxSize = this.pictureBox.Size;
				recommended.Height = pictureBoxSize.Height;
				recommended.Width = pictureBoxSize.Width + 5;
			}
			else
			{
				// add the width of the image
				recommended.Width += notification.Bitmap.Width;

				// is the image higher than the message?
				if (recommended.Height < notification.Bitmap.Height)
				{
					recommended.Height = notification.Bitmap.Height;
				}

				recommended.Height += 4;
			}

			// set size for Notification-object
			notification.Size = recommended.ToSize();
		}
		#endregion
	}
}
