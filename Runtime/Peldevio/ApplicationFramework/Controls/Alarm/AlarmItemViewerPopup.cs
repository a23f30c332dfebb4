/*
 * Shows a popup form listing every alarm item of an AlarmItemsViewModel in a grid, and copies
 * fonts, colors, button sizes and dock side from the view model's AlarmViewer template. Typing in
 * the filter box, clicking a column header and pressing the side buttons only write to the view
 * model. The grid, the status line and the button labels are refreshed when the view model raises
 * PropertyChanged. On key-panel systems, hardware keys reach the form through the message filter
 * service and move focus through a key-to-control map. Enabling, disabling and inspecting alarms
 * is written to the audit trail.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun;
using Core.Api.Service;
using Core.Api.Utilities;
using Resco.Controls.SmartGrid;

using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;

using Position = Peldevio.ApplicationFramework.Interfaces.Position;

#endregion

namespace Peldevio.ApplicationFramework.Controls.Alarm
{
	/// <summary>
	/// The constructor's setup calls depend on each other's results, so their order matters.
	/// Dispose releases the view model and removes every handler this form registered.
	/// </summary>
	public class AlarmItemViewerPopup : Form
	{
		#region Fields

		/// <summary>
		/// Owns the filter, sort and enable state shown here; it is disposed together with the
		/// form.
		/// </summary>
		private readonly AlarmItemsViewModel alarmItemsViewModel;

		/// <summary>
		/// Template whose fonts, colors and sizes are copied so the popup looks like the alarm
		/// viewer that opened it.
		/// </summary>
		private readonly AlarmViewer alarmViewer;
		/// <summary>
		/// Grid of the template viewer; only its fonts, sizes and colors are read, and its data is
		/// never bound here.
		/// </summary>
		private readonly SmartGrid alarmGrid;

		/// <summary>
		/// Debounce timer for the filter box; it is restarted on each keystroke and applies the
		/// filter once, 500 ms after the last one.
		/// </summary>
		private readonly Timer filterTimer;
		/// <summary>
		/// Per-instance key under which the terminal key handler is registered, so that exactly
		/// this handler can be removed again.
		/// </summary>
		private readonly Guid registrationKey;

		private readonly ILazy<IAuditTrailService> auditTrailService;
		private readonly ILazy<INativeAPI> nativeApi;
		/// <summary>
		/// When false, no key navigation map is built and no terminal key handler is registered.
		/// </summary>
		private readonly bool _isKeyPanel;
		/// <summary>
		/// Maps a pressed key plus the control it was pressed on to the control that should receive
		/// focus next.
		/// </summary>
		private readonly Dictionary<KeyNavigationMap, Control> keyNavigationMapping;

		private IContainer components;
		private SmartGrid dataGrid;
		private Label lblFilter;
		private FakeStackPanel bottomSideBar;
		private Panel panel1;
		private Panel panel2;
		private Panel panel4;
		private Panel panel6;
		private Panel panel5;
		private TextBox textBox1;
		private Label label3;
		private Button buttonAll;
		private Button buttonActive;
		private Button button1;
		private Button button2;
		private Button button3;
		private Button btn_AlarmInformation;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Resolves the audit trail and native API lazily from the service container, and reads the
		/// key-panel flag from the global system settings.
		/// </summary>
		public AlarmItemViewerPopup(AlarmItemsViewModel alarmItemViewModel)
			: this(alarmItemViewModel, ServiceContainerCF.GetServiceLazy<IAuditTrailService>(), ServiceContainerCF.GetServiceLazy<INativeAPI>(), ((ISettings)GlobalsBase.Instance).SystemSettings.IsKeyPanel)
		{ }

		public AlarmItemViewerPopup(AlarmItemsViewModel alarmItemViewModel, ILazy<IAuditTrailService> auditTrailService, ILazy<INativeAPI> nativeApi, bool isKeyPanel)
		{
			this._isKeyPanel = isKeyPanel;
			// nativeApi must be assigned before InitializeComponent, because the side bar is
			// constructed with it.
			this.nativeApi = nativeApi;
			this.auditTrailService = auditTrailService;

			this.registrationKey = Guid.NewGuid();

			this.alarmItemsViewModel = alarmItemViewModel;
			// The cast throws if the view model's template is not an AlarmViewer.
			alarmViewer = (AlarmViewer) alarmItemsViewModel.ViewerTemplate;
			alarmGrid = alarmViewer.AlarmGrid;
			keyNavigationMapping = new Dictionary<KeyNavigationMap, Control>();

			this.filterTimer = new Timer
			{
				Interval = 500,
				Enabled = false
			};
			this.filterTimer.Tick += this.FilterTimerTicked;

			// The Setup steps below rely on this order: SetupGrid binds DataSource before
			// SetupContent reads the selected row, and InitializeWindowSize needs the columns and
			// side bar buttons to exist already.
			this.InitializeComponent();

			SetupView();
			SetupGrid();
			SetupContent();
			UpdateStatusText();
			UpdateShowButtons();
			SetupKeyNavigation();
			InitializeWindowSize();
			RegisterEventHandlers();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Gathers sizes from the template viewer and the configured grid, then sets the client
		/// size and centers the form.
		/// </summary>
		private void InitializeWindowSize()
		{
			Size alarmViewerSize = alarmViewer.Size;

			Position buttonPosition = ((IAlarmViewerGUI)alarmViewer).ButtonPosition;
			var buttonSize = new Size(alarmViewer.ButtonWidth, alarmViewer.ButtonHeight);
			int buttonMargin = alarmViewer.ButtonMargin;
			int spaceBetweenButtons = alarmViewer.ButtonMargin;
			// Six buttons are added, but exactly one of buttonAll and buttonActive is visible at a
			// time, so five are laid out.
			int numberOfButtons = bottomSideBar.NumberOfItems - 1;
			int basicRowHeight = this.dataGrid.RowHeight;
			// The last column added is the disabled-time column, which is sized to fit a formatted
			// date.
			int dateColumnWidth = this.dataGrid.Columns[this.dataGrid.Columns.Count - 1].Width;

			var initial = CalculateInitialWindowSize(alarmViewerSize, buttonPosition, buttonSize, buttonMargin, spaceBetweenButtons, numberOfButtons, basicRowHeight, dateColumnWidth, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size);
			ClientSize = initial;

			this.CenterOnScreen();
		}

		/// <summary>
		/// The form starts at the viewer's size and grows to fit eight grid rows, the date column
		/// and the side bar; each dimension is then capped at the screen size. Example: rows 20,
		/// margin 5, date column 150, buttons 90x40 on top, 5 buttons, viewer 400x200, screen
		/// 640x480. Height is 8*20+15=175, plus 45 gives 220. Width is max(400, 5+5*95=480)=480.
		/// The result is 480x220.
		/// </summary>
		public static Size CalculateInitialWindowSize(Size alarmViewerSize, Position buttonPosition, Size buttonSize, int buttonMargin, int spaceBetweenButtons, int numberOfButtons, int basicRowHeight, int dateColumnWidth, Size screenSize)
		{
			var initialHeight = 8 * basicRowHeight + 3 * buttonMargin;
			var initialWidth = dateColumnWidth + buttonMargin;

			var initial = alarmViewerSize;
			// With the buttons in a row above or below, the bar's length limits the width and its
			// height adds to the height; with the buttons in a column at the side, the roles of
			// width and height swap.
			if (buttonPosition == Position.Top || buttonPosition == Position.Bottom)
			{
				initial.Width = Math.Max(initial.Width, buttonMargin + numberOfButtons * (spaceBetweenButtons + buttonSize.Width));
				initialHeight +=  buttonSize.Height + buttonMargin;
			}
			else
			{
				initial.Height = Math.Max(initial.Height, buttonMargin + numberOfButtons * (spaceBetweenButtons + buttonSize.Height));
				initialWidth += 2 * buttonMargin + buttonSize.Width;
			}

			initial.Width = Math.Max(initial.Width, initialWidth);
			initial.Width = Math.Min(initial.Width, screenSize.Width);
			initial.Height = Math.Max(initial.Height, initialHeight);
			initial.Height = Math.Min(initial.Height, screenSize.Height);

			return initial;
		}

		/// <summary>
		/// Formats one sample date per month and returns the widest text among these and the
		/// header, so that month names or digits of different widths still fit.
		/// </summary>
		public static int CalculateDateColumnWidth(Func<string, int> measureFunc, string header, Func<DateTime, string> dateToStringConverter)
		{
			var texts = new List<string> { header };

			for (int i = 1; i <= 12; ++i)
				texts.Add(dateToStringConverter(new DateTime(2088, i, 28, 12, 58, 58)));

			return GetGeneralWidth(texts, measureFunc);
		}


		/// <summary>
		/// Measures the header and at most the first 20 items; because the header is always
		/// included, Max never runs on an empty sequence.
		/// </summary>
		public static int CalculateGeneralColumnWidth<T>(Func<string, int> measureFunc, string header, IList<T> items, Func<T, string> extractorFunc)
		{
			return GetGeneralWidth(new[] { header }.Concat(items.Take(20).Select(extractorFunc)), measureFunc);
		}

		private static int GetGeneralWidth(IEnumerable<string> texts, Func<string, int> measureFunc)
		{
			return texts.Max(measureFunc);
		}

		public static Color BrushCfToColor(IBrushCF brush, Color defaultColor)
		{
			if (brush != null)
				return brush.StartColor;

			return defaultColor;
		}

		/// <summary>
		/// Also disposes the view model and detaches the timer, view model and message filter
		/// handlers, so events arriving after the form closes do not reach it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}

			if (disposing)
			{
				alarmItemsViewModel.Dispose();
				UnregisterEventHandlers();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the child controls, applies fixed texts and nests the filter panels, with layout
		/// suspended so that docking is resolved once at the end.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();

			var manager = new System.ComponentModel.ComponentResourceManager(this.GetType());

			this.dataGrid = new SmartGrid();
			this.lblFilter = new Label();
			this.buttonAll = new Button();
			this.buttonActive = new Button();
			this.button1 = new Button();
			this.button2 = new Button();
			this.button3 = new Button();
			this.btn_AlarmInformation = new Button();
			this.panel1 = new Panel();
			this.panel2 = new Panel();
			this.panel4 = new Panel();
			this.panel6 = new Panel();
			this.panel5 = new Panel();
			this.textBox1 = new TextBox();
			this.label3 = new Label();

			this.bottomSideBar = new FakeStackPanel(this.nativeApi);

			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel6.SuspendLayout();
			this.SuspendLayout();

			this.InitializeLayout();

			// 
			// dataGrid
			// 
			this.dataGrid.BackgroundColor = Color.White;
			this.dataGrid.DelayLoad = false;
			this.dataGrid.FullRowSelect = true;
			this.dataGrid.HeaderVistaStyle = true;
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.RowHeadersVisible = false;
			this.dataGrid.ScrollWidth = 22;
			this.dataGrid.ScrollHeight = 22;
			this.dataGrid.SelectionVistaStyle = true;
			this.dataGrid.TouchScrolling = true;

			// 
			// buttons
			// 
			this.buttonAll.Text = TextsCF.AlarmItemViewer_ShowDisabled;
			this.buttonActive.Text = TextsCF.AlarmItemViewer_ShowAll;
			this.button1.Text = TextsCF.AlarmItemViewer_EnableAll;
			this.button2.Text = TextsCF.AlarmItemViewer_DisableAll;
			this.button3.Text = TextsCF.AlarmItemViewer_Close;
			this.btn_AlarmInformation.Text = TextsCF.AlarmItemViewer_ToggleSelectedAlarmToDisabled;

			// 
			// label3
			// 
			this.label3.Text = TextsCF.AlarmItemViewer_Filter;

			this.panel1.Controls.Add(this.panel2);
			this.panel2.Controls.Add(this.panel4);
			this.panel4.Controls.Add(this.panel6);
			this.panel4.Controls.Add(this.panel5);
			this.panel6.Controls.Add(this.textBox1);
			this.panel5.Controls.Add(this.label3);

			// 
			// AlarmItemViewerPopup
			// 
			this.Controls.Add(this.dataGrid);
			this.Controls.Add(this.lblFilter);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.bottomSideBar);
			this.Text = TextsCF.AlarmItemViewer_Title;

			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Fixed starting sizes and docking; most of these sizes are replaced later from the
		/// template viewer in SetupContent and InitializeWindowSize.
		/// </summary>
		private void InitializeLayout()
		{
			this.Size = new Size(579, 321);

			// 
			// dataGrid
			// 
			this.dataGrid.Dock = DockStyle.Fill;
			this.dataGrid.Location = new Point(0, 15);
			this.dataGrid.Size = new Size(579, 297);
			this.dataGrid.TabIndex = 0;
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.Parent = this;

			// 
			// panel9
			// 
			this.bottomSideBar.Dock = DockStyle.Right;
			this.bottomSideBar.Location = new Point(489, 0);
			this.bottomSideBar.Size = new Size(90, 321);
			this.bottomSideBar.Name = "panel9";
			this.bottomSideBar.Parent = this;

			// 
			// lblFilter
			// 
			this.lblFilter.Dock = DockStyle.Bottom;
			this.lblFilter.Location = new Point(0, 300);
			this.lblFilter.Size = new Size(579, 24);
			this.lblFilter.Name = "lblFilter";
			this.lblFilter.Parent = this;

			// 
			// panel1
			// 
			this.panel1.Dock = DockStyle.Top;
			this.panel1.Location = new Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(579, 29);

			// 
			// panel2
			// 
			this.panel2.Dock = DockStyle.Top;
			this.panel2.Location = new Point(0, 0);
			this.panel2.Name = "panel1";
			this.panel2.Size = new Size(579, 29);

			// 
			// panel4
			// 
			this.panel4.Dock = DockStyle.Bottom;
			this.panel4.Location = new Point(0, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new Size(579, 24);

			// 
			// panel6
			// 
			this.panel6.Dock = DockStyle.Fill;
			this.panel6.Location = new Point(0, 0);
			this.panel6.Name = "panel6";
			this.panel6.Size = new Size(555, 24);

			// 
			// panel5
			// 
			this.panel5.Dock = DockStyle.Left;
			this.panel5.Location = new Point(555, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new Size(24, 24);

			// 
			// textBox1
			// 
			this.textBox1.Dock = DockStyle.Fill;
			this.textBox1.Location = new Point(0, 0);
			this.textBox1.Size = new Size(555, 24);
			this.textBox1.Name = "textBox1";

			// 
			// label3
			// 
			this.label3.Location = new Point(0, 0);
			this.label3.Size = new Size(24, 24);
			this.label3.Name = "label3";
		}

		/// <summary>
		/// Removes the border and control box through GridHelper, which sets these only where the
		/// full framework properties exist.
		/// </summary>
		private void SetupView()
		{
			this.BackColor = BrushCfToColor(alarmViewer.Background, SystemColors.Window);
			this.Width = alarmViewer.Width;
			this.Height = alarmViewer.Height;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			GridHelper.SetFullFrameworkProperty(this, "FormBorderStyle", "None");
			GridHelper.SetFullFrameworkProperty(this, "ControlBox", false);
		}

		/// <summary>
		/// Binds the grid to the view model's filtered list and copies metrics and colors from the
		/// template grid. Two CellClick handlers are attached: one writes an audit entry and the
		/// other takes focus.
		/// </summary>
		private void SetupGrid()
		{
			SetupScrollbars();
			SetupColumns();

			this.dataGrid.DataSource = alarmItemsViewModel.FilteredAlarmItems;
			this.dataGrid.Font = alarmGrid.Font;
			this.dataGrid.HeaderFont = alarmGrid.HeaderFont;
			this.dataGrid.RowHeight = alarmGrid.RowHeight;
			this.dataGrid.ColumnHeaderHeight = alarmGrid.ColumnHeaderHeight;

			SetupGridColors();

			this.dataGrid.HeaderClick += this.OnDataGridHeaderClick;
			this.dataGrid.CellClick += this.GridCellClicked;
			this.dataGrid.CellClick += this.OnDataGridCellClick;
			this.dataGrid.SelectionChanged += OnDataGridSelectionChanged;
			this.dataGrid.Click += (sender, args) => PlayClick();
		}

		/// <summary>
		/// Fills the side bar with six buttons, then sizes the filter panels from the text box
		/// height plus margins and centers the filter label vertically. Example: panel height 24
		/// and label height 16 give Top=(24-16)/2=4.
		/// </summary>
		private void SetupContent()
		{
			this.lblFilter.Text = string.Empty;
			this.lblFilter.Font = alarmViewer.Font;
			this.lblFilter.ForeColor = BrushCfToColor(alarmViewer.Foreground, SystemColors.ControlText);

			this.bottomSideBar.Dock = alarmViewer.ButtonControl.Dock;
			// Adding with updateLayout false postpones layout until SetButtonSize, which lays out
			// all buttons once.
			this.bottomSideBar.Add(this.button1, false);
			this.bottomSideBar.Add(this.button2, false);
			this.bottomSideBar.Add(this.buttonAll, false);
			this.bottomSideBar.Add(this.buttonActive, false);
			this.bottomSideBar.Add(this.btn_AlarmInformation, false);
			this.bottomSideBar.Add(this.button3, false);
			this.bottomSideBar.SetButtonSize(alarmViewer.ButtonWidth, alarmViewer.ButtonHeight, alarmViewer.ButtonMargin);
			this.bottomSideBar.SetAlarmViewerFontInfo(alarmViewer.ButtonControl.Font, this.lblFilter.ForeColor, BrushCfToColor(alarmViewer.ButtonBackground, SystemColors.Control));

			this.button1.Click += this.ButtonEnableAllClicked;
			this.button2.Click += this.ButtonDisableAllClicked;
			this.buttonAll.Click += this.ButtonAllClicked;
			this.buttonActive.Click += this.ButtonActiveClicked;
			this.btn_AlarmInformation.Click += this.ToggleEnableStatusClicked;
			this.button3.Click += this.ButtonCloseClicked;

			SetupSideButtonTexts();

			this.textBox1.Font = this.lblFilter.Font;
			this.textBox1.BackColor = alarmGrid.BackColor;
			this.textBox1.ForeColor = alarmGrid.ForeColor;
			this.textBox1.TextChanged += this.TextBoxFilterTextChanged;
			this.textBox1.GotFocus += TextBoxGotFocus;
			// The on-screen keyboard is shown on focus and hidden on leaving focus; both steps do
			// nothing when no keyboard helper exists.
			this.textBox1.LostFocus += (sender, args) => InvokeKeyboardHelper(helper => helper.HideKeyboard());

			this.label3.Font = alarmViewer.Font;
			this.label3.ForeColor = BrushCfToColor(alarmViewer.Foreground, SystemColors.ControlText);

			this.panel6.Height = this.textBox1.Height;
			this.panel4.Height = this.textBox1.Height;
			this.panel2.Height = this.textBox1.Height + alarmViewer.ButtonMargin;
			this.panel1.Height = this.panel2.Height + alarmViewer.ButtonMargin;

			var labelSize = CalculateSize(this.label3.Text, this.label3.Font);
			this.panel5.Height = this.textBox1.Height;
			this.panel5.Width = labelSize.Width + alarmViewer.ButtonMargin;
			this.label3.Width = this.panel5.Width;
			this.label3.Height = labelSize.Height;
			this.label3.Top = (this.panel5.Height - this.label3.Height) / 2;
		}

		/// <summary>
		/// Measures text with a temporary Graphics of this form; fractional sizes are truncated, so
		/// 57.8 becomes 57.
		/// </summary>
		private Size CalculateSize(string text, Font font)
		{
			using (Graphics graphics = CreateGraphics())
			{
				SizeF size = graphics.MeasureString(text, font);
				return new Size((int) size.Width, (int) size.Height);
			}
		}

		private static void InvokeKeyboardHelper(Action<IKeyboardHelper> action)
		{
			var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
			if (keyboardHelper != null)
			{
				action(keyboardHelper);
			}
		}

		/// <summary>
		/// Shows the number of disabled items against the total, using the localized format string.
		/// </summary>
		private void UpdateStatusText()
		{
			this.lblFilter.Text = string.Format(TextsCF.AlarmItemViewer_DisabledAlarmsStatus, this.alarmItemsViewModel.DisabledAlarmItemCount, this.alarmItemsViewModel.AllAlarmItemCount);
		}

		/// <summary>
		/// Links the filter box, the grid and the side bar by arrow keys in both directions. The
		/// side bar's pair depends on its dock side, so the key that points toward the bar moves
		/// focus into it.
		/// </summary>
		private void SetupKeyNavigation()
		{
			if (!_isKeyPanel)
				return;

			this.keyNavigationMapping.Add(new KeyNavigationMap(Keys.Up, this.dataGrid), this.textBox1);
			this.keyNavigationMapping.Add(new KeyNavigationMap(Keys.Down, this.textBox1), this.dataGrid);

			var dockPosition = this.bottomSideBar.Dock;

			if (dockPosition == DockStyle.Left)
			{
				this.keyNavigationMapping.Add(new KeyNavigationMap(Keys.Left, this.dataGrid), this.bottomSideBar);
				this.keyNavigationMapping.Add(new KeyNavigationMap(Keys.Right, this.bottomSideBar), this.dataGrid);
			}
			else if (dockPosition == DockStyle.Right)
			{
				this.keyNavigationMapping.Add(new KeyNavigationMap(Keys.Right, this.dataGrid), this.bottomSideBar);
				this.keyNavigationMapping.Add(new KeyNavigationMap(Keys.Left, this.bottomSideBar), this.dataGrid);
			}
			else if (dockPosition == DockStyle.Top)
			{
				this.keyNavigationMapping.Add(new KeyNavigationMap(Keys.Up, this.textBox1), this.bottomSideBar);
				this.keyNavigationMapping.Add(new KeyNavigationMap(Keys.Down, this.bottomSideBar), this.textBox1);
			}
			else if (dockPosition == DockStyle.Bottom)
			{
				this.keyNavigationMapping.Add(new KeyNavigationMap(Keys.Up, this.bottomSideBar), this.dataGrid);
				this.keyNavigationMapping.Add(new KeyNavigationMap(Keys.Down, this.dataGrid), this.bottomSideBar);
			}
		}

		/// <summary>
		/// The PropertyChanged handler is always attached; the terminal key handler is registered
		/// only for key panels, and only if the message filter service exists.
		/// </summary>
		private void RegisterEventHandlers()
		{
			this.alarmItemsViewModel.PropertyChanged += AlarmItemPropertiesChanged;

			if (!_isKeyPanel)
				return;

			var messageFilter = ServiceContainerCF.GetServiceSafe<IMessageFilterService>();
			messageFilter?.AddTerminalKeyClickedToActiveFormEventHandler(this.OnTerminalKeyClickedToActiveForm, this.registrationKey);
		}

		private void UnregisterEventHandlers()
		{
			this.filterTimer.Tick -= this.FilterTimerTicked;
			this.alarmItemsViewModel.PropertyChanged -= AlarmItemPropertiesChanged;

			if (!_isKeyPanel)
				return;

			var messageFilter = ServiceContainerCF.GetServiceSafe<IMessageFilterService>();
			messageFilter?.RemoveTerminalKeyClickedToActiveFormEventHandler(this.registrationKey);
		}

		/// <summary>
		/// CE8 scrollbar setup always runs; custom scrollbar coloring is applied only when the
		/// viewer requests it.
		/// </summary>
		private void SetupScrollbars()
		{
			GridHelper.SetupScrollbarsForCE8(this.dataGrid);

			if (!alarmViewer.CustomizeScrollbarColor)
				return;

			GridHelper.SetupCustomScrollbarsForColoring(this.dataGrid);

			GridHelper.SetupCustomScrollbarForegroundColor(this.dataGrid, alarmViewer.CustomizeScrollbarColor, alarmViewer.Foreground);
			GridHelper.SetupCustomScrollbarBackgroundColor(this.dataGrid, alarmViewer.CustomizeScrollbarColor, alarmViewer.GridBackground);
		}

		private void SetupGridColors()
		{
			this.dataGrid.BackColor = alarmGrid.BackColor;
			this.dataGrid.ForeColor = alarmGrid.ForeColor;
			this.dataGrid.HeaderBackColor = alarmGrid.HeaderBackColor;
			this.dataGrid.HeaderForeColor = alarmGrid.HeaderForeColor;
			this.dataGrid.TooltipForeColor = alarmGrid.SelectionForeColor;
			this.dataGrid.TooltipBackColor = alarmGrid.TooltipBackColor;
			this.dataGrid.AlternatingBackColor = alarmGrid.AlternatingBackColor;
			this.dataGrid.AlternatingForeColor = alarmGrid.AlternatingForeColor;
			this.dataGrid.BackgroundColor = alarmGrid.BackgroundColor;
			this.dataGrid.BorderColor = alarmGrid.BorderColor;
			this.dataGrid.GridLineColor = alarmGrid.GridLineColor;
			this.dataGrid.HeaderGridLineColor = alarmGrid.HeaderGridLineColor;
			// The selection color is the row background lightened by the viewer's brightness
			// setting, not a color taken from the template grid.
			this.dataGrid.SelectionBackColor = AlarmViewer.LightenColor(dataGrid.BackColor, alarmViewer.SelectedRowBrightness);
			this.dataGrid.SelectionForeColor = alarmGrid.ForeColor;
		}

		/// <summary>
		/// Adds six columns bound by property name. Text columns are as wide as the widest of their
		/// header and first 20 items, and the time columns are sized to fit sample dates.
		/// </summary>
		private void SetupColumns()
		{
			Func<string, int> measureFunc = s => CalculateSize(s, this.alarmViewer.Font).Width;
			Func<string, Func<AlarmItemWrapper, string>, int> measureItemsFunc = (header, extractorFunc) => CalculateGeneralColumnWidth<AlarmItemWrapper>(measureFunc, header, this.alarmItemsViewModel.AllAlarmItems, extractorFunc);
			Func<string, int> measureDateFunc = header => CalculateDateColumnWidth(measureFunc, header, dt => dt.ToString(CultureInfo.CurrentCulture));

			// The check box column measures empty strings, so its width is the header width.
			SetupColumn(TextsCF.AlarmItemViewer_AlarmEnabledColumn, "IsEnabledItem", Alignment.Center, header => measureItemsFunc(header, item => string.Empty), CellEditType.CheckBox);
			SetupColumn(TextsCF.AlarmItemViewer_AlarmTextColumn, "Text", Alignment.Left, header => measureItemsFunc(header, item => item.Text), CellEditType.Default);
			SetupColumn(TextsCF.AlarmItemViewer_AlarmNameColumn, "DisplayName", Alignment.Left, header => measureItemsFunc(header, item => item.DisplayName), CellEditType.Default);
			SetupColumn(TextsCF.AlarmItemViewer_AlarmGroupColumn, "GroupName", Alignment.Left, header => measureItemsFunc(header, item => item.GroupName), CellEditType.Default);
			SetupColumn(TextsCF.AlarmItemViewer_AlarmEnabledTimeColumn, "EnabledTime", Alignment.Center, measureDateFunc, CellEditType.Default);
			SetupColumn(TextsCF.AlarmItemViewer_AlarmDisabledTimeColumn, "DisabledTime", Alignment.Center, measureDateFunc, CellEditType.Default);

			this.dataGrid.AutoSizeColumnsMode = AutoSizeColumnsMode.Normal;
		}

		/// <summary>
		/// MinimumWidth keeps the header readable. Check box columns use CustomOnly editing and all
		/// other columns edit only the active cell.
		/// </summary>
		private void SetupColumn(string header, string member, Alignment alignment, Func<string, int> measureFunc, CellEditType cellEditType)
		{
			var headerSize = CalculateSize(header, this.alarmViewer.Font);
			var column = new Column
			{
				HeaderText = header,
				Name = member,
				DataMember = member,
				Alignment = alignment,
				MinimumWidth = headerSize.Width + alarmViewer.ButtonMargin,
				Width = measureFunc(header),
				CellEdit = cellEditType,
				EditMode = cellEditType == CellEditType.Default ? EditMode.ActiveCellOnly : EditMode.CustomOnly
			};
			this.dataGrid.Columns.Add(column);
		}

		/// <summary>
		/// Shows exactly one of the two filter-mode buttons and keeps focus on the pair when one of
		/// them had it. Focus is requested on both; only the one just made visible can receive it,
		/// because a hidden control cannot take focus.
		/// </summary>
		private void UpdateShowButtons()
		{
			var wasFocused = this.buttonAll.Focused || this.buttonActive.Focused;

			this.buttonAll.Visible = !this.alarmItemsViewModel.ShowOnlyDisabledAlarmItems;
			this.buttonActive.Visible = this.alarmItemsViewModel.ShowOnlyDisabledAlarmItems;

			if (wasFocused)
			{
				this.buttonAll.Focus();
				this.buttonActive.Focus();
			}

			this.bottomSideBar.UpdateVisualization();
		}

		/// <summary>
		/// Disables the toggle button when no row is selected; otherwise its label names the action
		/// that toggling would perform on the selected item.
		/// </summary>
		private void SetupSideButtonTexts()
		{
			var notification = this.GetSelectedAlarm();
			if (notification == null)
			{
				this.btn_AlarmInformation.Enabled = false;
				return;
			}

			this.btn_AlarmInformation.Enabled = true;
			this.btn_AlarmInformation.Text = notification.IsEnabledItem ? TextsCF.AlarmItemViewer_ToggleSelectedAlarmToDisabled : TextsCF.AlarmItemViewer_ToggleSelectedAlarmToEnabled;
		}

		/// <summary>
		/// Flips the selected item's state, then logs the state after the flip. Nothing happens
		/// when no row is selected.
		/// </summary>
		private void ToggleEnableStatusOfSelectedAlarmItem(string action, string description)
		{
			var notification = this.GetSelectedAlarm();
			if (notification == null)
				return;

			notification.IsEnabledItem = !notification.IsEnabledItem;

			this.LogAction(action, description, this.GetAuditModeDescriptionAndInformation(notification));
			RefreshGridHeader();
		}

		/// <summary>
		/// Sets the header color to a neighbouring value and back, so the grid sees a real change,
		/// and then invalidates it. Blue 255 becomes 254 and any other blue goes up by one, so the
		/// temporary color always differs from the original.
		/// </summary>
		private void RefreshGridHeader()
		{
			var headerForeColor = this.dataGrid.HeaderForeColor;
			var tempColor = Color.FromArgb(headerForeColor.R, headerForeColor.G, headerForeColor.B == 255 ? 254 : headerForeColor.B + 1);

			this.dataGrid.HeaderForeColor = tempColor;
			this.dataGrid.HeaderForeColor = headerForeColor;
			this.dataGrid.Invalidate();
		}

		/// <summary>
		/// Beeps only when key beep is enabled in the system settings and the platform is Windows
		/// CE.
		/// </summary>
		private static void PlayClick()
		{
			if (!((ISettings)GlobalsBase.Instance).SystemSettings.KeyBeep)
				return;

			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				BeHwApiEx.Beep(4000u, 10u);
			}
		}

		/// <summary>
		/// Calls the button's protected OnClick through reflection, so its Click handlers run as if
		/// the button were tapped. A null button is ignored.
		/// </summary>
		private void PerformClick(Button button)
		{
			if (button == null)
				return;

			button.GetType()
				.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, new[] { typeof(EventArgs) }, null)
				.Invoke(button, new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// When no control has focus, the grid is taken as the source. A focused side bar button
		/// counts as the bar itself, matching the keys of the navigation map, and entering the bar
		/// focuses its remembered button.
		/// </summary>
		private void NavigateFocus(Keys key)
		{
			Control focusedControl = FindFocusedControl(this.Controls) ?? this.dataGrid;

			Control sourceControl = focusedControl;
			if (focusedControl.Parent == this.bottomSideBar)
			{
				sourceControl = this.bottomSideBar;
			}

			Control targetControl;
			this.keyNavigationMapping.TryGetValue(new KeyNavigationMap(key, sourceControl), out targetControl);

			if (targetControl == null)
				return;

			if (targetControl == this.bottomSideBar)
			{
				this.bottomSideBar.FocusDefaultButton();
				return;
			}

			targetControl.Focus();
		}

		/// <summary>
		/// Depth-first search through the control tree; it returns the first focused control, or
		/// null.
		/// </summary>
		private Control FindFocusedControl(Control.ControlCollection controls)
		{
			if (controls == null)
				return null;

			foreach (Control control in controls)
			{
				if (control.Focused)
					return control;

				var focusedChild = FindFocusedControl(control.Controls);
				if (focusedChild != null)
					return focusedChild;
			}

			return null;
		}

		/// <summary>
		/// Returns true when the key was used inside the grid or the side bar. Up on the first row
		/// or Down on the last row returns false, so focus can leave the grid. Left and Right are
		/// never used by the grid.
		/// </summary>
		private bool TryNavigateInsideFocusedControl(Keys key)
		{
			if (this.dataGrid.Focused)
			{
				if (key == Keys.Up)
				{
					if (this.dataGrid.ActiveRowIndex > 0)
					{
						this.dataGrid.ActiveRowIndex--;
						return true;
					}

					return false;
				}

				if (key == Keys.Down)
				{
					if (this.dataGrid.ActiveRowIndex >= this.dataGrid.Rows.Count - 1)
						return false;

					this.dataGrid.ActiveRowIndex++;
					return true;
				}

				return false;
			}

			if (this.bottomSideBar.IsAnyFakeButtonFocused)
			{
				return this.bottomSideBar.MoveChildFocus(key);
			}

			return false;
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Fires once per pause: it stops itself and then passes the current text to the view
		/// model.
		/// </summary>
		private void FilterTimerTicked(object sender, EventArgs args)
		{
			this.filterTimer.Enabled = false;
			this.alarmItemsViewModel.FilterString = this.textBox1.Text;
		}

		private void OnTerminalKeyClickedToActiveForm(object sender, TerminalKeyEventArgs args)
		{
			if (this._isKeyPanel)
			{
				args.Handled = HandleTerminalKeyClick(args);
			}
		}

		/// <summary>
		/// Returns whether the key was consumed. Back is not consumed in the filter box, so the box
		/// deletes a character; elsewhere it closes the form. Enter and the arrow keys are always
		/// consumed, even when nothing changes.
		/// </summary>
		private bool HandleTerminalKeyClick(TerminalKeyEventArgs args)
		{
			var keyPressed = args.KeyCode;
			switch (keyPressed)
			{
				case Keys.Back:
					{
						if (this.textBox1.Focused)
						{
							return false;
						}

						PerformClick(this.button3);
						return true;
					}
				case Keys.Enter:
					{
						if (this.dataGrid.Focused)
						{
							ToggleEnableStatusOfSelectedAlarmItem("Toggle enable status", "Enter key pressed");
						}
						else if (this.bottomSideBar.IsAnyFakeButtonFocused)
						{
							// SelectedButton is null when no button has focus; PerformClick then
							// ignores it.
							PerformClick((Button) this.bottomSideBar.SelectedButton);
						}

						return true;
					}
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					{
						if (!TryNavigateInsideFocusedControl(keyPressed))
						{
							NavigateFocus(keyPressed);
						}

						return true;
					}
			}

			return false;
		}

		/// <summary>
		/// Returns null when no row is active (index -1) or the index lies past the bound list, for
		/// example after the filter shortened it.
		/// </summary>
		private AlarmItemWrapper GetSelectedAlarm()
		{
			var notificationList = (IList<AlarmItemWrapper>) this.dataGrid.DataSource;

			if (this.dataGrid.ActiveRowIndex < 0)
				return null;

			if (this.dataGrid.ActiveRowIndex >= notificationList.Count)
				return null;

			return notificationList[this.dataGrid.ActiveRowIndex];
		}

		/// <summary>
		/// Redraws only what each changed property affects. The toggle button label is refreshed in
		/// every case, because selection or item state may have changed.
		/// </summary>
		private void AlarmItemPropertiesChanged(object sender, PropertyChangedEventArgs e)
		{
			var propertyName = e.PropertyName;

			if (propertyName == nameof(AlarmItemsViewModel.FilteredAlarmItems))
			{
				// The view model replaces the list instead of changing it in place, so the grid
				// must be rebound.
				this.dataGrid.DataSource = this.alarmItemsViewModel.FilteredAlarmItems;
				SetupSideButtonTexts();
			}
			else if (propertyName == nameof(AlarmItemsViewModel.DisabledAlarmItemCount))
			{
				UpdateStatusText();
				SetupSideButtonTexts();
			}
			else if (propertyName == nameof(AlarmItemsViewModel.ShowOnlyDisabledAlarmItems))
			{
				UpdateShowButtons();
				SetupSideButtonTexts();
			}
		}

		private void ButtonEnableAllClicked(object sender, EventArgs args)
		{
			PlayClick();

			// nameof yields the resource key name, not the localized text, so the audit entry does
			// not depend on the UI language.
			LogAction("Enable all", "Enable all button clicked", nameof(TextsCF.AlarmItemViewer_EnableAll));
			// Changes only the items that pass the current filter, not all items.
			this.alarmItemsViewModel.SetAlarmItemsEnableState(this.alarmItemsViewModel.FilteredAlarmItems, true);
		}

		private void ButtonDisableAllClicked(object sender, EventArgs args)
		{
			PlayClick();

			LogAction("Show disabled rows", "Show disabled rows button clicked", nameof(TextsCF.AlarmItemViewer_DisableAll));
			this.alarmItemsViewModel.SetAlarmItemsEnableState(this.alarmItemsViewModel.FilteredAlarmItems, false);
		}

		private void ButtonAllClicked(object sender, EventArgs args)
		{
			PlayClick();

			// Sets the disabled-only mode; the view model's change event then swaps which of the
			// two buttons is visible.
			this.alarmItemsViewModel.ShowOnlyDisabledAlarmItems = true;
		}

		private void ButtonActiveClicked(object sender, EventArgs args)
		{
			PlayClick();

			this.alarmItemsViewModel.ShowOnlyDisabledAlarmItems = false;
		}

		private void ToggleEnableStatusClicked(object sender, EventArgs args)
		{
			PlayClick();

			ToggleEnableStatusOfSelectedAlarmItem("Toggle enable status", "Toggle enable status button clicked");
		}

		private void ButtonCloseClicked(object sender, EventArgs args)
		{
			PlayClick();

			Close();
		}

		/// <summary>
		/// Restarting the timer means the filter is applied only 500 ms after the last keystroke,
		/// not once per character.
		/// </summary>
		private void TextBoxFilterTextChanged(Object sender, EventArgs args)
		{
			PlayClick();

			filterTimer.Enabled = false;
			filterTimer.Enabled = true;
		}

		private void TextBoxGotFocus(object sender, EventArgs e)
		{
			PlayClick();

			InvokeKeyboardHelper(x => x.ShowFullKeyboard(RectangleToScreen(this.textBox1.Bounds)));
		}

		private void OnDataGridCellClick(object sender, CellEventArgs args)
		{
			this.dataGrid.Focus();
		}

		private void OnDataGridSelectionChanged(object sender, EventArgs e)
		{
			SetupSideButtonTexts();
		}

		/// <summary>
		/// Clicking the sorted column again while it is ascending switches it to descending; any
		/// other click sorts ascending. Example: two clicks on Text give ascending, then
		/// descending, and a third click gives ascending again.
		/// </summary>
		private void OnDataGridHeaderClick(object sender, CellEventArgs e)
		{
			var sortPropertyName = e.Cell.Column.DataMember;

			var direction = ListSortDirection.Ascending;
			if (this.alarmItemsViewModel.SortPropertyName == sortPropertyName)
			{
				if (this.alarmItemsViewModel.SortDirection == ListSortDirection.Ascending)
				{
					direction = ListSortDirection.Descending;
				}
			}

			this.alarmItemsViewModel.SortPropertyName = sortPropertyName;

			this.alarmItemsViewModel.SortDirection = direction;
		}

		private void GridCellClicked(object sender, CellEventArgs e)
		{
			var notification = this.GetSelectedAlarm();
			if (notification == null)
				return;

			this.LogAction("Information", "Information button clicked", this.GetAuditModeDescriptionAndInformation(notification));
		}

		/// <summary>
		/// Formats the audit detail as the item's current state, then its name.
		/// </summary>
		private string GetAuditModeDescriptionAndInformation(AlarmItemWrapper notification)
		{
			return string.Format("{0} : {1}", notification.IsEnabledItem ? "Enabled" : "Disabled", notification.Name);
		}

		/// <summary>
		/// Logs the action to the audit trail.
		/// </summary>
		private void LogAction(string action, string description, string information)
		{
			// The information string is used both to check whether logging is enabled and as two
			// of the logged values.
			if (!this.AuditTrailService.IsLogActionEnabled(information))
				return;

			this.AuditTrailService.LogAction(action, description, information, "Alarms", information);
		}

		/// <summary>
		/// The lazy service is resolved on first use, so building the form does not require the
		/// audit trail.
		/// </summary>
		private IAuditTrailService AuditTrailService => this.auditTrailService.Value;

		#endregion

		#region Helpers

		/// <summary>
		/// Used as a dictionary key. Default struct equality compares both fields, and the control
		/// field is compared by reference.
		/// </summary>
		private struct KeyNavigationMap
		{
			private Keys lastKeyPressed;
			private Control lastControlFocused;
			public KeyNavigationMap(Keys key, Control control)
			{
				this.lastKeyPressed = key;
				this.lastControlFocused = control;
			}
		}

		/// <summary>
		/// A panel that lays out its buttons in a row or column according to its Dock, remembers
		/// the last button found focused, and moves focus among them with wrap-around.
		/// </summary>
		private class FakeStackPanel : Panel
		{
			/// <summary>
			/// Style bit tested against the native window style to decide whether a button takes
			/// space in the layout.
			/// </summary>
			private const long WindowStyleVisible = 0x10000000L;

			/// <summary>
			/// Buttons in the order they were added; every index in this class refers to this list.
			/// </summary>
			private readonly List<Control> buttons;

			private readonly ILazy<INativeAPI> nativeApi;
			private Size buttonSize;
			private int buttonMargin;
			/// <summary>
			/// Index focused by FocusDefaultButton. It starts at the first button and is updated
			/// whenever IsAnyFakeButtonFocused finds a focused button.
			/// </summary>
			private int defaultSelectedIndex;

			public FakeStackPanel(ILazy<INativeAPI> nativeApi)
			{
				this.nativeApi = nativeApi;
				this.buttonSize = new Size(90, 40);
				this.buttons = new List<Control>();
				this.buttonMargin = 5;
				this.defaultSelectedIndex = 0;
			}

			/// <summary>
			/// Reading this property has a side effect: it stores the focused index, so focus can
			/// later come back to the same button.
			/// </summary>
			public bool IsAnyFakeButtonFocused
			{
				get
				{
					var buttonIndex = this.SelectedButtonIndex;

					if (buttonIndex < 0)
					{
						return false;
					}

					this.defaultSelectedIndex = buttonIndex;
					return true;
				}
			}

			public Control SelectedButton
			{
				get
				{
					var buttonIndex = this.SelectedButtonIndex;

					if (buttonIndex >= 0)
					{
						return buttons[buttonIndex];
					}

					return null;
				}
			}

			public void Add(Control control, bool updateLayout)
			{
				this.buttons.Add(control);
				this.Controls.Add(control);

				if (updateLayout)
				{
					UpdateVisualization();
				}
			}

			public void SetButtonSize(int width, int height, int margin)
			{
				this.buttonSize = new Size(width, height);
				this.buttonMargin = margin;

				UpdateVisualization();
			}

			public void SetAlarmViewerFontInfo(Font font, Color foreColor, Color backColor)
			{
				foreach (Control button in this.buttons)
				{
					button.Font = font;
					button.ForeColor = foreColor;
					button.BackColor = backColor;
				}
			}

			public int NumberOfItems => this.buttons.Count;

			/// <summary>
			/// Moves focus one step forward or back, with wrap-around and skipping buttons that
			/// refuse focus. Returns false for keys that do not run along the bar's direction, so
			/// the caller moves focus out of the bar instead.
			/// </summary>
			public bool MoveChildFocus(Keys key)
			{
				var keyNavigationMapping = new Dictionary<DockStyle, Dictionary<Keys, int>>
				{
					{DockStyle.Bottom, new Dictionary<Keys, int> {{Keys.Left, buttons.Count - 1}, {Keys.Right, 1}}},
					{DockStyle.Top, new Dictionary<Keys, int> {{Keys.Left, buttons.Count - 1}, {Keys.Right, 1}}},
					{DockStyle.Left, new Dictionary<Keys, int> {{Keys.Up, buttons.Count - 1}, {Keys.Down, 1}}},
					{DockStyle.Right, new Dictionary<Keys, int> {{Keys.Up, buttons.Count - 1}, {Keys.Down, 1}}}
				};

				var currentFocused = SelectedButtonIndex;

				if (currentFocused < 0)
				{
					return false;
				}

				if (!buttons.Any(x => x.Visible))
				{
					return false;
				}

				try
				{
					// Throws KeyNotFoundException for a Dock missing from the outer map or a key
					// that runs across the bar; both lead to false.
					var step = keyNavigationMapping[this.Dock][key];
					var tryFocusButtonIndex = currentFocused;
					var tryCounter = 0;
					
					do
					{
						// Adding Count - 1 is a step back modulo Count. With 6 buttons at index 0,
						// stepping back gives (0+5+6)%6=5.
						tryFocusButtonIndex = (tryFocusButtonIndex + step + buttons.Count) % buttons.Count;
						tryCounter = tryCounter + 1;
					}
					while (!buttons[tryFocusButtonIndex].Focus() && tryCounter < buttons.Count);

					return true;
				}
				catch (KeyNotFoundException)
				{
					return false;
				}

			}

			public void FocusDefaultButton()
			{
				buttons[defaultSelectedIndex].Focus();
			}

			/// <summary>
			/// Lays buttons along the bar's direction, makes the bar as deep as one button plus two
			/// margins, and stretches it over the parent, which must already be set.
			/// </summary>
			public void UpdateVisualization()
			{
				Action<Control, int> leftPositionAction = (butt, tmpPosition) => butt.Left = tmpPosition;
				Action<Control, int> topPositionAction = (butt, tmpPosition) => butt.Top = tmpPosition;

				if (this.Dock == DockStyle.Bottom || this.Dock == DockStyle.Top)
				{
					this.UpdateVisualization(leftPositionAction, topPositionAction, this.buttonSize.Width);
					this.Height = this.buttonSize.Height + 2 * this.buttonMargin;
					Rectangle rectangle = this.Parent.ClientRectangle;
					this.Width = rectangle.Width;
					return;
				}

				this.UpdateVisualization(topPositionAction, leftPositionAction, this.buttonSize.Height);
				this.Width = this.buttonSize.Width + 2 * buttonMargin;
				var rectangleParent = Parent.ClientRectangle;
				this.Height = rectangleParent.Height;
			}

			/// <summary>
			/// Places each button whose window style has the visible bit at the running offset,
			/// with one margin on the other axis, and advances by one button length plus a margin.
			/// Example: margin 5, height 40 gives offsets 5, 50, 95. Buttons without the bit take
			/// no space.
			/// </summary>
			private void UpdateVisualization(Action<Control, int> incrementPositionAction, Action<Control, int> incrementMarginAction, int initialPosition)
			{
				var tmpButtonPosition = buttonMargin;

				foreach (Control button in buttons)
				{
					if ((nativeApi.Value.GetWindowLong(button.Handle, GWL_STYLE.WS_STYLE).ToInt64() & WindowStyleVisible) == 0)
						continue;

					incrementPositionAction(button, tmpButtonPosition);
					incrementMarginAction(button, buttonMargin);
					tmpButtonPosition += initialPosition + buttonMargin;

					button.Width = buttonSize.Width;
					button.Height = buttonSize.Height;
				}
			}

			/// <summary>
			/// FindIndex returns -1 when no button has focus; callers treat any negative value as
			/// no selection.
			/// </summary>
			private int SelectedButtonIndex => this.buttons.FindIndex(x => x.Focused);
		}

		#endregion
	}
}
