/*
 * A modal dialog that edits backlight settings through an IBacklightService: brightness, shown
 * both on a 0–100 slider and in a numeric text box kept in step, plus an automatic turn-off flag
 * with its timeout and a keep-on flag. Brightness edits go to the service at once, so the screen
 * changes while the dialog is open. Cancel restores the brightness read at load time, and OK
 * writes the timeout and both flags. The parameterless constructor builds and wires the controls
 * but leaves the service null, and the service constructor chains to it and then loads the
 * settings. On key panels the slider is hidden and multi-tap stays disabled until the dialog
 * closes.
 */
namespace Peldevio.ApplicationFramework.Tools.Backlight
{
	using global::Peldevio.ApplicationFramework.Common.MultiLanguage;
	using global::Peldevio.ApplicationFramework.Common.Utilities;
	using global::Peldevio.ApplicationFramework.Controls.Extensions;
	using global::Peldevio.ApplicationFramework.Controls.Controls;
	using global::Peldevio.ApplicationFramework.Controls.TouchCheckBox;
	using global::BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Resources.Texts;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Resources;
	using System.Windows.Forms;
	public class BacklightSettingsForm : DialogForm
	{
		/// <summary>
		/// Brightness read in LoadSettings; Cancel writes it back if the service level has changed
		/// since.
		/// </summary>
		int m_OriginalBrightness;
		private readonly IBacklightService m_BacklightService = default;
		/// <summary>
		/// Last in-range brightness applied from the slider or the text box; an out-of-range entry
		/// in the text box is reverted to this value.
		/// </summary>
		int m_LastValidBrightness;
		private IContainer components = default;
		private global::Peldevio.ApplicationFramework.Controls.Controls.Button btnCancel = default;
		private global::Peldevio.ApplicationFramework.Controls.Controls.Button btnOk = default;
		private global::Peldevio.ApplicationFramework.Controls.Controls.Label lblHeader = default;
		private global::Peldevio.ApplicationFramework.Controls.Controls.Label lblBrightness = default;
		private global::Peldevio.ApplicationFramework.Controls.Controls.Label lblTimeout = default;
		private global::Peldevio.ApplicationFramework.Controls.Controls.TextBox txtBrightness = default;
		private global::Peldevio.ApplicationFramework.Controls.Controls.TextBox txtTimeout = default;
		private TouchCheckBoxCF chkAutomaticallyTurnOff = default;
		private TouchCheckBoxCF chkBacklightOn = default;
		private SliderCF sldBrightness = default;
		public BacklightSettingsForm()
		{
			InitializeComponent();
			this.ApplyResourcesOnForm();
			this.CenterOnScreen();
			// Only the service constructor assigns a real service, after this body has run.
			m_BacklightService = null;
			HookupEvents();
			ApplyTexts();
			// OnClosing undoes the multi-tap change made here.
			if (IsKeyPanel)
			{
				sldBrightness.Visible = false;
				BeHwApiEx.DisableMultiTap();
			}
			else
			{
				LoadSliderBackground();
			}
			txtBrightness.IsNumeric = true;
			txtTimeout.IsNumeric = true;
		}
		private void LoadSliderBackground()
		{
			Bitmap bitmap = new Bitmap(typeof(TextsCF).Assembly.GetManifestResourceStream("Peldevio.ApplicationFramework.Tools.Backlight.IndicatorVertical.bmp"));
			((this)).sldBrightness.LoadBackgroundImage(bitmap);
		}
		/// <summary>
		/// The field is assigned before LoadSettings because LoadSettings reads every value from
		/// the service.
		/// </summary>
		public BacklightSettingsForm(IBacklightService backlightService) : this()
		{
			m_BacklightService = backlightService;
			LoadSettings();
		}
		private void HookupEvents()
		{
			txtTimeout.LostFocus += OnHideKeyboard;
			txtTimeout.TextChanged += OnTimeoutTextChanged;
			txtBrightness.LostFocus += OnBrightnessLostFocus;
			txtBrightness.KeyDown += OnBrightnessKeyDown;
			btnCancel.Click += OnCancelClick;
			btnOk.Click += OnOkClick;
			if (sldBrightness is object)
			{
				((this)).sldBrightness.ValueChanged += OnSliderValueChanged;
			}
			chkAutomaticallyTurnOff.CheckStateChanged += OnAutomaticallyTurnOffChanged;
			chkBacklightOn.CheckStateChanged += OnKeepBacklightOnChanged;
			if (IsKeyPanel)
			{
				((this)).chkBacklightOn.Click += OnCheckBoxClick;
				((this)).chkAutomaticallyTurnOff.Click += OnCheckBoxClick;
			}
		}
		private void OnCheckBoxClick(object e, EventArgs p)
		{
		}
		private void OnBrightnessKeyDown(object e, KeyEventArgs p)
		{
			if (p.KeyCode == Keys.Return)
			{
				ApplyBrightnessText();
			}
		}
		public IBacklightService BacklightService
		{
			get
			{
				return m_BacklightService;
			}
		}
		private void OnSliderValueChanged(object e, EventArgs p)
		{
			// A slider value of 0 is raised to 1, so the slider never writes 0 to the service. For
			// example, dragging to 0 sets the slider back to 1, sends 1 to the service and shows
			// "1".
			int brightness = System.Convert.ToInt16(((this)).sldBrightness.Value);
			if (brightness == 0)
			{
				brightness = 1;
				((this)).sldBrightness.Value = 1;
			}
			m_LastValidBrightness = brightness;
			BacklightService.SetBacklightBrightLevel(brightness);
			txtBrightness.Text = brightness.ToString();
			Invalidate();
		}
		/// <summary>
		/// Runs on Return and on lost focus. For example, "150" fails the 1–100 check, shows a
		/// warning and restores the text to the last valid value, such as "40". Empty or
		/// non-numeric text makes Convert throw; the catch leaves the text as typed and applies
		/// nothing.
		/// </summary>
		private void ApplyBrightnessText()
		{
			try
			{
				int brightness = System.Convert.ToInt32(txtBrightness.Text);
				if (!(brightness < 1) && !(brightness > 100))
				{
					BacklightService.SetBacklightBrightLevel(brightness);
					// Updating the slider may raise its ValueChanged handler, which writes the
					// same level to the service again.
					SetSliderValue(brightness);
					m_LastValidBrightness = brightness;
				}
				else
				{
					Core.Api.Service.ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>().Show(TextsCF.BacklightBrightnessWarning.GetTranslation(), TextsCF.Error);
					txtBrightness.Text = m_LastValidBrightness.ToString();
				}
				Invalidate();
			}
			catch (Exception)
			{
			}
			// Runs even after a parse failure, so the OK button reflects the current text.
			UpdateOkButton();
		}
		private void OnBrightnessLostFocus(object e, EventArgs p)
		{
			ApplyBrightnessText();
		}
		private void SetSliderValue(int e)
		{
			if (sldBrightness is null)
			{
				return;
			}
			((this)).sldBrightness.Value = e;
		}
		/// <summary>
		/// Brightness is not written here because edits were already applied as they happened. If
		/// the timeout text fails to convert to double, or the service call throws, the dialog
		/// stays open and neither flag is written.
		/// </summary>
		private void OnOkClick(object e, EventArgs p)
		{
			try
			{
				BacklightService.SetBacklightTimout(System.Convert.ToDouble(txtTimeout.Text));
			}
			catch (Exception)
			{
				return;
			}
			BacklightService.SetAutomaticallyTurnOfBacklight(chkAutomaticallyTurnOff.Checked);
			BacklightService.SetKeepBacklightOnIfNotifierWindowIsVisible(chkBacklightOn.Checked);
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Only brightness needs undoing, because the timeout and flags reach the service only on
		/// OK.
		/// </summary>
		private void OnCancelClick(object e, EventArgs p)
		{
			if (m_OriginalBrightness != BacklightService.GetBacklightBrightLevel())
			{
				BacklightService.SetBacklightBrightLevel(m_OriginalBrightness);
			}
			DialogResult = DialogResult.Cancel;
			Close();
		}
		/// <summary>
		/// The timeout box is enabled only when automatic turn-off is checked.
		/// m_LastValidBrightness starts at the loaded level.
		/// </summary>
		private void LoadSettings()
		{
			m_OriginalBrightness = BacklightService.GetBacklightBrightLevel();
			SetSliderValue(m_OriginalBrightness);
			txtBrightness.Text = m_OriginalBrightness.ToString();
			chkAutomaticallyTurnOff.Checked = BacklightService.GetAutomaticallyTurnOfBacklight();
			txtTimeout.Enabled = chkAutomaticallyTurnOff.Checked;
			txtTimeout.Text = BacklightService.GetBacklightTimout().ToString();
			chkBacklightOn.Checked = BacklightService.GetKeepBacklightOnIfNotifierWindowIsVisible();
			m_LastValidBrightness = m_OriginalBrightness;
			UpdateOkButton();
		}
		private void OnKeepBacklightOnChanged(object e, EventArgs p)
		{
			Invalidate();
		}
		private void OnAutomaticallyTurnOffChanged(object e, EventArgs p)
		{
			txtTimeout.Enabled = chkAutomaticallyTurnOff.Checked;
			UpdateOkButton();
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private void ApplyTexts()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BacklightSettingsForm));
			// Each text is read from the English resource values and then passed through
			// GetTranslation. This method runs again from ApplyLanguage when the language changes.
			btnCancel.Text = resources.GetString("_Button1.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			btnOk.Text = resources.GetString("_Button2.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			lblHeader.Text = resources.GetString("_Label2.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			lblBrightness.Text = resources.GetString("_Label6.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			lblTimeout.Text = resources.GetString("_Label1.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			chkAutomaticallyTurnOff.Text = resources.GetString("_CheckBox2.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			chkBacklightOn.Text = resources.GetString("_CheckBox1.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			this.ApplyResourcesOnForm();
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void ApplyLanguage()
		{
			ApplyTexts();
			base.ApplyLanguage();
		}
		private void OnTimeoutTextChanged(object e, EventArgs p)
		{
			UpdateOkButton();
		}
		/// <summary>
		/// Only emptiness is checked here; the values themselves are checked when brightness is
		/// applied or OK is pressed.
		/// </summary>
		private void UpdateOkButton()
		{
			btnOk.Enabled = txtTimeout.Text.Length > 0 && txtBrightness.Text.Length > 0;
			Invalidate();
		}
		protected override FontObject HeaderObject
		{
			get
			{
				return lblHeader;
			}
		}
		/// <summary>
		/// This runs on both the OK and Cancel paths, since each calls Close.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if (IsKeyPanel)
			{
				BeHwApiEx.EnableMultiTap();
			}
			base.OnClosing(e);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components is object)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// The slider range is 0 to 100, while the handlers keep brightness between 1 and 100.
		/// </summary>
		protected override void OnInitializeComponent()
		{
			components = new Container();
			var _SymbolIntervalMapper = new Peldevio.ApplicationFramework.Common.Dynamics.SymbolIntervalMapper();
			var _SymbolIntervalMapper1 = new Peldevio.ApplicationFramework.Common.Dynamics.SymbolIntervalMapper();
			this.btnCancel = new global::Peldevio.ApplicationFramework.Controls.Controls.Button();
			this.btnOk = new global::Peldevio.ApplicationFramework.Controls.Controls.Button();
			this.lblHeader = new global::Peldevio.ApplicationFramework.Controls.Controls.Label();
			this.lblBrightness = new global::Peldevio.ApplicationFramework.Controls.Controls.Label();
			this.lblTimeout = new global::Peldevio.ApplicationFramework.Controls.Controls.Label();
			this.txtBrightness = new global::Peldevio.ApplicationFramework.Controls.Controls.TextBox();
			this.txtTimeout = new global::Peldevio.ApplicationFramework.Controls.Controls.TextBox();
			this.chkAutomaticallyTurnOff = new global::Peldevio.ApplicationFramework.Controls.TouchCheckBox.TouchCheckBoxCF();
			this.chkBacklightOn = new global::Peldevio.ApplicationFramework.Controls.TouchCheckBox.TouchCheckBoxCF();
			this.sldBrightness = new global::Peldevio.ApplicationFramework.Controls.Controls.SliderCF();
			((global::System.ComponentModel.ISupportInitialize)this.btnCancel).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.btnOk).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.lblHeader).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.lblBrightness).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.lblTimeout).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.txtBrightness).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.txtTimeout).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.chkAutomaticallyTurnOff).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.chkBacklightOn).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)this.sldBrightness).BeginInit();
			((this)).SuspendLayout();
			((this)).Background = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(global::System.Drawing.Color.FromArgb(0, 114, 188), global::System.Drawing.Color.FromArgb(86, 188, 255), global::Peldevio.ApplicationFramework.Interfaces.FillDirection.TopRightToBottomLeft);
			((this)).BorderStyle = ScreenBorderStyle.Thin;
			((this)).ClientSize = new System.Drawing.Size(460, 280);
			((this)).ControlBox = false;
			this.btnCancel.Background = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(global::System.Drawing.Color.FromArgb(127, 127, 127), global::System.Drawing.Color.FromArgb(0, 0, 0), global::Peldevio.ApplicationFramework.Interfaces.FillDirection.VerticalCenter);
			this.btnCancel.BorderBrush = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(global::System.Drawing.Color.FromArgb(0, 0, 0), global::System.Drawing.Color.Empty, global::Peldevio.ApplicationFramework.Interfaces.FillDirection.FillUp);
			this.btnCancel.BorderThickness = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(1.0d, 1.0d, 1.0d, 1.0d);
			this.btnCancel.FontSizePixels = 12;
			this.btnCancel.Foreground = global::System.Drawing.Color.FromArgb(255, 255, 255);
			this.btnCancel.Height = 40;
			this.btnCancel.IndicatorMargin = null;
			this.btnCancel.Left = 328;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.ScreenOwnerName = "BacklightSettingsForm";
			this.btnCancel.SymbolIntervalMapper =  _SymbolIntervalMapper;
			this.btnCancel.TextHeight = 14;
			this.btnCancel.TextValue = 0.0d;
			this.btnCancel.TextWidth = 114;
			((this)).btnCancel.Top = 226;
			this.btnCancel.Value = 0.0d;
			this.btnCancel.Width = 120;
			((this)).btnOk.Background = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(global::System.Drawing.Color.FromArgb(127, 127, 127), global::System.Drawing.Color.FromArgb(0, 0, 0), global::Peldevio.ApplicationFramework.Interfaces.FillDirection.VerticalCenter);
			((this)).btnOk.BorderBrush = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(global::System.Drawing.Color.FromArgb(0, 0, 0), global::System.Drawing.Color.Empty, global::Peldevio.ApplicationFramework.Interfaces.FillDirection.FillUp);
			((this)).btnOk.BorderThickness = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(1.0d, 1.0d, 1.0d, 1.0d);
			((this)).btnOk.FontSizePixels = 12;
			this.btnOk.Foreground = global::System.Drawing.Color.FromArgb(255, 255, 255);
			this.btnOk.Height = 40;
			this.btnOk.IndicatorMargin = null;
			this.btnOk.Left = 202;
			this.btnOk.Name = "btnOk";
			this.btnOk.ScreenOwnerName = "BacklightSettingsForm";
			this.btnOk.SymbolIntervalMapper =  _SymbolIntervalMapper1;
			this.btnOk.TextHeight = 14;
			this.btnOk.TextValue = 0.0d;
			this.btnOk.TextWidth = 114;
			this.btnOk.Top = 226;
			this.btnOk.Value = 0.0d;
			this.btnOk.Width = 120;
			this.lblHeader.FontSizePixels = 22;
			this.lblHeader.Foreground = global::System.Drawing.Color.FromArgb(255, 255, 255);
			this.lblHeader.Height = 21;
			this.lblHeader.Left = 5;
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.ScreenOwnerName = "BacklightSettingsForm";
			this.lblHeader.Top = 4;
			this.lblHeader.Width = 93;
			this.lblBrightness.FontSizePixels = 14;
			this.lblBrightness.Foreground = global::System.Drawing.Color.FromArgb(255, 255, 255);
			this.lblBrightness.Height = 21;
			this.lblBrightness.Left = 8;
			this.lblBrightness.Name = "_Label6";
			this.lblBrightness.ScreenOwnerName = "BacklightSettingsForm";
			this.lblBrightness.Top = 157;
			this.lblBrightness.Width = 99;
			this.lblTimeout.FontSizePixels = 14;
			this.lblTimeout.Foreground = global::System.Drawing.Color.FromArgb(255, 255, 255);
			this.lblTimeout.Height = 21;
			this.lblTimeout.Left = 8;
			this.lblTimeout.Name = "_Label1";
			this.lblTimeout.ScreenOwnerName = "BacklightSettingsForm";
			this.lblTimeout.Top = 108;
			this.lblTimeout.Width = 180;
			this.txtBrightness.Background = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(global::System.Drawing.Color.FromArgb(255, 255, 255), global::System.Drawing.Color.Empty, global::Peldevio.ApplicationFramework.Interfaces.FillDirection.FillUp);
			this.txtBrightness.BorderBrush = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(global::System.Drawing.Color.FromArgb(143, 164, 190), global::System.Drawing.Color.Empty, global::Peldevio.ApplicationFramework.Interfaces.FillDirection.FillUp);
			this.txtBrightness.BorderThickness = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(1.0d, 1.0d, 1.0d, 1.0d);
			this.txtBrightness.FontSizePixels = 10;
			this.txtBrightness.Height = 26;
			this.txtBrightness.IsNumeric = false;
			this.txtBrightness.Left = 12;
			this.txtBrightness.Name = "txtBrightness";
			this.txtBrightness.ScreenOwnerName = "BacklightSettingsForm";
			((this)).txtBrightness.TextVerticalAlignment = "middle";
			((this)).txtBrightness.Top = 181;
			((this)).txtBrightness.Width = 107;
			this.txtTimeout.Background = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(global::System.Drawing.Color.FromArgb(255, 255, 255), global::System.Drawing.Color.Empty, global::Peldevio.ApplicationFramework.Interfaces.FillDirection.FillUp);
			this.txtTimeout.BorderBrush = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(global::System.Drawing.Color.FromArgb(143, 164, 190), global::System.Drawing.Color.Empty, global::Peldevio.ApplicationFramework.Interfaces.FillDirection.FillUp);
			this.txtTimeout.BorderThickness = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(1.0d, 1.0d, 1.0d, 1.0d);
			this.txtTimeout.FontSizePixels = 10;
			this.txtTimeout.Height = 26;
			this.txtTimeout.IsNumeric = false;
			this.txtTimeout.Left = 12;
			((this)).txtTimeout.Name = "txtTimeout";
			((this)).txtTimeout.ScreenOwnerName = "BacklightSettingsForm";
			((this)).txtTimeout.TextVerticalAlignment = "middle";
			((this)).txtTimeout.Top = 131;
			((this)).txtTimeout.Width = 107;
			this.chkAutomaticallyTurnOff.Checked = false;
			this.chkAutomaticallyTurnOff.FontFamily = "Microsoft Sans Serif";
			this.chkAutomaticallyTurnOff.FontSizePixels = 14;
			this.chkAutomaticallyTurnOff.Foreground = global::System.Drawing.Color.FromArgb(255, 255, 255);
			this.chkAutomaticallyTurnOff.Height = 32;
			this.chkAutomaticallyTurnOff.IsInitialized = true;
			this.chkAutomaticallyTurnOff.Left = 12;
			((this)).chkAutomaticallyTurnOff.Name = "chkChangeImmediately";
			((this)).chkAutomaticallyTurnOff.ScreenOwnerName = "BacklightSettingsForm";
			((this)).chkAutomaticallyTurnOff.Top = 37;
			((this)).chkAutomaticallyTurnOff.Width = 430;
			this.chkBacklightOn.Checked = false;
			this.chkBacklightOn.FontFamily = "Microsoft Sans Serif";
			this.chkBacklightOn.FontSizePixels = 14;
			this.chkBacklightOn.Foreground = global::System.Drawing.Color.FromArgb(255, 255, 255);
			this.chkBacklightOn.Height = 32;
			this.chkBacklightOn.IsInitialized = true;
			this.chkBacklightOn.Left = 12;
			this.chkBacklightOn.Name = "chkBackLightOn";
			((this)).chkBacklightOn.ScreenOwnerName = "BacklightSettingsForm";
			((this)).chkBacklightOn.Top = 75;
			((this)).chkBacklightOn.Width = 431;
			((this)).sldBrightness.Background = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(global::System.Drawing.Color.FromArgb(127, 127, 127), global::System.Drawing.Color.Empty, global::Peldevio.ApplicationFramework.Interfaces.FillDirection.FillUp);
			this.sldBrightness.Focus = false;
			this.sldBrightness.FontSizePixels = 12;
			this.sldBrightness.Foreground = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(global::System.Drawing.Color.FromArgb(255, 255, 255), global::System.Drawing.Color.Empty, global::Peldevio.ApplicationFramework.Interfaces.FillDirection.FillUp);
			this.sldBrightness.Height = 68;
			this.sldBrightness.IndicatorColor = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(global::System.Drawing.Color.FromArgb(255, 0, 0), global::System.Drawing.Color.Empty, global::Peldevio.ApplicationFramework.Interfaces.FillDirection.FillUp);
			this.sldBrightness.IndicatorMargin = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(14.825000000000001d, 25.483333333333334d, 14.825000000000017d, 6.0d);
			this.sldBrightness.InvalidateAtValueChanged = true;
			this.sldBrightness.Left = 198;
			this.sldBrightness.MajorScaleMarginFirst = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(14.825000000000001d, 23.483333333333334d, 14.825000000000017d, 4.0d);
			this.sldBrightness.MajorScaleMarginSecond = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(double.NaN, double.NaN, double.NaN, double.NaN);
			this.sldBrightness.MajorTickCount = 6;
			this.sldBrightness.Maximum = 100.0;
			this.sldBrightness.Minimum = 0.0;
			this.sldBrightness.MinorScaleMarginFirst = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(14.825000000000001d, 25.483333333333334d, 14.825000000000017d, 6.0d);
			this.sldBrightness.MinorScaleMarginSecond = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(double.NaN, double.NaN, double.NaN, double.NaN);
			this.sldBrightness.MinorTickCount = 1;
			this.sldBrightness.Name = "sldBrightness";
			this.sldBrightness.Orientation = global::Peldevio.ApplicationFramework.Controls.Controls.OrientationCF.Horizontal;
			this.sldBrightness.ScaleColor = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(global::System.Drawing.Color.FromArgb(255, 255, 255), global::System.Drawing.Color.Empty, global::Peldevio.ApplicationFramework.Interfaces.FillDirection.FillUp);
			this.sldBrightness.ScreenOwnerName = "BacklightSettingsForm";
			this.sldBrightness.TextScaleMargin = new global::Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(5.0d, 5.0d, 5.0d, 48.516666666666666d);
			this.sldBrightness.Top = 144;
			this.sldBrightness.Width = 251;
			((this)).sldBrightness.RequiresTransparency = true;
			((this)).DrawingPrimitives.Add(btnCancel);
			((this)).DrawingPrimitives.Add(btnOk);
			((this)).DrawingPrimitives.Add(lblHeader);
			((this)).DrawingPrimitives.Add(lblBrightness);
			((this)).DrawingPrimitives.Add(lblTimeout);
			((this)).DrawingPrimitives.Add(txtBrightness);
			((this)).DrawingPrimitives.Add(txtTimeout);
			((this)).DrawingPrimitives.Add(chkAutomaticallyTurnOff);
			((this)).DrawingPrimitives.Add(chkBacklightOn);
			((this)).DrawingPrimitives.Add(sldBrightness);
			((this)).FormBorderStyle = FormBorderStyle.FixedDialog;
			((this)).InstanceName = null;
			((this)).Location = new System.Drawing.Point(0, 0);
			((this)).ModalScreen = true;
			((this)).Name = "BacklightSettingsForm";
			((this)).PopupScreen = true;
			((this)).ScreenID = default(ushort?);
			((this)).ScreenTitle = "";
			((this)).StyleName = "BackLightSettingsDialog";
			((this)).WindowState = FormWindowState.Normal;
			((global::System.ComponentModel.ISupportInitialize)this.btnCancel).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.btnOk).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.lblHeader).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.lblBrightness).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.lblTimeout).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.txtBrightness).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.txtTimeout).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.chkAutomaticallyTurnOff).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.chkBacklightOn).EndInit();
			((global::System.ComponentModel.ISupportInitialize)this.sldBrightness).EndInit();
			((this)).ResumeLayout(false);
		}
	}
}
