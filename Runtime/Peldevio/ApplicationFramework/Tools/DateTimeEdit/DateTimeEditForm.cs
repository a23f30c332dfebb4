/*
 * Modal dialog that lets the user pick a date on one increment/decrement picker and a time on
 * another, then passes the combined value to the injected service's SetSystemDateTime. The
 * constructor builds the controls, sets translated texts, centres the form, wires the two buttons
 * and then seeds both pickers from the service's LocalTime. OK merges the two picker values, hands
 * the result to the service and closes with DialogResult.OK, while Cancel closes with
 * DialogResult.Cancel and calls nothing on the service.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.DateTimePicker;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DateTimeEdit
{
	public class DateTimeEditForm : DialogForm
	{
	    private readonly IDateTimeEditService dateTimeEditService;
		private IContainer components;
		private Peldevio.ApplicationFramework.Controls.Controls.Button buttonCancel;
		private Peldevio.ApplicationFramework.Controls.Controls.Button buttonOkay;
		private Peldevio.ApplicationFramework.Controls.Controls.Label labelTime;
		private Peldevio.ApplicationFramework.Controls.Controls.Label labelDate;
		private Peldevio.ApplicationFramework.Controls.Controls.Label labelSetDateTime;
		private IncDecDateTimePickerControlCF dateTimePickerSettingsDate;
		private IncDecDateTimePickerControlCF dateTimePickerSettingsTime;

		public DateTimeEditForm(IDateTimeEditService dateTimeEditService)
		{
		    this.dateTimeEditService = dateTimeEditService;
			InitializeComponent();
            OnApplyResources();
			this.CenterOnScreen();

            InitializeEventHandling();  
            // Runs after InitializeComponent and overwrites the fixed design-time dates assigned
            // to both pickers.
            InitializeState();			
		}

	    private void InitializeState()
	    {
	        var localTime = dateTimeEditService.LocalTime;
            dateTimePickerSettingsDate.Value = localTime;
            dateTimePickerSettingsTime.Value = localTime;
	    }

	    private void InitializeEventHandling()
		{
            buttonOkay.Click += OnButtonOkayClick;
            buttonCancel.Click += OnButtonCancelClick;
	    }

	    private void OnButtonOkayClick(object sender, EventArgs e)
	    {
	        DateTime dt;
	        var selectedDate = dateTimePickerSettingsDate.Value;
	        var selectedTime = dateTimePickerSettingsTime.Value;

	        // Only the calendar day comes from the date picker and only hour, minute and second
	        // come from the time picker; milliseconds are dropped. Example: 25 Jan 2012 13:03 plus
	        // a time picker showing 08:15:30 gives 25 Jan 2012 08:15:30.000.
	        dt = new DateTime(selectedDate.Year,selectedDate.Month,selectedDate.Day,selectedTime.Hour,selectedTime.Minute,selectedTime.Second);

	        dateTimeEditService.SetSystemDateTime(dt);

	        // Set only after SetSystemDateTime returns, so an exception leaves the form open
	        // without an OK result.
	        DialogResult = DialogResult.OK;
            this.Close();
	    }

	    private void OnButtonCancelClick(object sender, EventArgs e)
	    {
	        DialogResult = DialogResult.Cancel;
	        Close();
	    }

	    protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
            SetFontSizeOfDateTimeRoller();
		}

	    private void SetFontSizeOfDateTimeRoller()
	    {
	        dateTimePickerSettingsDate.SetLargeFontSize();
	        dateTimePickerSettingsTime.SetLargeFontSize();
	    }

	    private void OnApplyResources()
		{
			var resources = new ComponentResourceManager(typeof(DateTimeEditForm));
			// Each text is looked up under the English culture and then passed through
			// GetTranslation.
			buttonCancel.Text = resources.GetString("$this.Cancel.Entry", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			buttonOkay.Text = resources.GetString("$this.DateEdit.OK", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			labelTime.Text = resources.GetString("$this.TimeLabel.Entry", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			labelSetDateTime.Text = resources.GetString("$this.SetDateTime.Entry", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			labelDate.Text = resources.GetString("$this.DateLabel.Entry", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
			this.ApplyResourcesOnForm();
		}

		protected override void ApplyLanguage()
		{
			// Own texts are refreshed before the base handling runs, so a language switch also
			// relabels the buttons and labels.
			OnApplyResources();
			base.ApplyLanguage();
		}

		protected override FontObject HeaderObject
		{
			get
			{
				return this.labelSetDateTime;
			}
		}

		protected override void Dispose(bool disposing)
		{
		    // The components container is disposed only on explicit disposal; base.Dispose runs in
		    // both cases.
		    if (disposing)
		    {
		        if (components != null)
		        {
		            components.Dispose();
		        }
		    }

            base.Dispose(disposing);
		}

		/// <summary>
		/// Layout inside the 272x240 client: OK at left 12 and Cancel at left 140, both 120 wide at
		/// top 190. Each 248-wide picker is split into a decrement button (0–32), a display
		/// (32–216) and an increment button (216–248).
		/// </summary>
		protected override void OnInitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Peldevio.ApplicationFramework.Common.Dynamics.SymbolIntervalMapper symbolIntervalMapperCancel = new Peldevio.ApplicationFramework.Common.Dynamics.SymbolIntervalMapper();
			Peldevio.ApplicationFramework.Common.Dynamics.SymbolIntervalMapper symbolIntervalMapperOkay = new Peldevio.ApplicationFramework.Common.Dynamics.SymbolIntervalMapper();
			//
			// DateTimeEditForm
			//
			this.labelSetDateTime = new Peldevio.ApplicationFramework.Controls.Controls.Label();
			this.labelDate = new Peldevio.ApplicationFramework.Controls.Controls.Label();
			this.labelTime = new Peldevio.ApplicationFramework.Controls.Controls.Label();
			this.dateTimePickerSettingsDate = new Peldevio.ApplicationFramework.Controls.DateTimePicker.IncDecDateTimePickerControlCF();
			this.dateTimePickerSettingsTime = new Peldevio.ApplicationFramework.Controls.DateTimePicker.IncDecDateTimePickerControlCF();
			this.buttonCancel = new Peldevio.ApplicationFramework.Controls.Controls.Button();
			this.buttonOkay = new Peldevio.ApplicationFramework.Controls.Controls.Button();
			((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonOkay)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.labelTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.labelDate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.labelSetDateTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dateTimePickerSettingsDate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dateTimePickerSettingsTime)).BeginInit();
			this.SuspendLayout();
			// 
			this.DrawingPrimitives.Add(this.buttonCancel);
			this.DrawingPrimitives.Add(this.buttonOkay);
			this.DrawingPrimitives.Add(this.labelTime);
			this.DrawingPrimitives.Add(this.labelDate);
			this.DrawingPrimitives.Add(this.labelSetDateTime);
			this.DrawingPrimitives.Add(this.dateTimePickerSettingsDate);
			this.DrawingPrimitives.Add(this.dateTimePickerSettingsTime);
			// 
			// buttonCancel
			//
			this.buttonCancel.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), ((Peldevio.ApplicationFramework.Interfaces.FillDirection)(Peldevio.ApplicationFramework.Interfaces.FillDirection.Vertical)));
			this.buttonCancel.BorderBrush = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), System.Drawing.Color.Empty, ((Peldevio.ApplicationFramework.Interfaces.FillDirection)(Peldevio.ApplicationFramework.Interfaces.FillDirection.None)));
			this.buttonCancel.BorderThickness = new Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(1D, 1D, 1D, 1D);
			this.buttonCancel.FontSizePixels = 12;
			this.buttonCancel.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.buttonCancel.Height = 39;
			this.buttonCancel.IndicatorMargin = null;
			this.buttonCancel.Left = 140;
			this.buttonCancel.Name = "DateEditCancelButton";
			this.buttonCancel.ScreenOwnerName = "DateTimeEdit";
			this.buttonCancel.SymbolIntervalMapper = symbolIntervalMapperCancel;
			this.buttonCancel.TextHeight = 14;
			this.buttonCancel.TextValue = 0D;
			this.buttonCancel.TextWidth = 114;
			this.buttonCancel.Top = 190;
			this.buttonCancel.Value = 0D;
			this.buttonCancel.Width = 120;
			// 
			// buttonOkay
			//
			this.buttonOkay.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), ((Peldevio.ApplicationFramework.Interfaces.FillDirection)(Peldevio.ApplicationFramework.Interfaces.FillDirection.Vertical)));
			this.buttonOkay.BorderBrush = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), System.Drawing.Color.Empty, ((Peldevio.ApplicationFramework.Interfaces.FillDirection)(Peldevio.ApplicationFramework.Interfaces.FillDirection.None)));
			this.buttonOkay.BorderThickness = new Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(1D, 1D, 1D, 1D);
			this.buttonOkay.FontSizePixels = 12;
			this.buttonOkay.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.buttonOkay.Height = 39;
			this.buttonOkay.IndicatorMargin = null;
			this.buttonOkay.Left = 12;
			this.buttonOkay.Name = "DateTimeOkayButton";
			this.buttonOkay.ScreenOwnerName = "DateTimeEdit";
			this.buttonOkay.SymbolIntervalMapper = symbolIntervalMapperOkay;
			this.buttonOkay.TextHeight = 14;
			this.buttonOkay.TextValue = 0D;
			this.buttonOkay.TextWidth = 114;
			this.buttonOkay.Top = 190;
			this.buttonOkay.Value = 0D;
			this.buttonOkay.Width = 120;
			// 
			// labelTime
			//
			this.labelTime.FontSizePixels = 12;
			this.labelTime.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.labelTime.Height = 21;
			this.labelTime.Left = 7;
			this.labelTime.Name = "TimeLabel";
			this.labelTime.ScreenOwnerName = "DateTimeEdit";
			this.labelTime.Top = 117;
			this.labelTime.Width = 35;
			// 
			// labelDate
			// 
			this.labelDate.FontSizePixels = 12;
			this.labelDate.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.labelDate.Height = 21;
			this.labelDate.Left = 7;
			this.labelDate.Name = "DateLabel";
			this.labelDate.ScreenOwnerName = "DateTimeEdit";
			this.labelDate.Top = 60;
			this.labelDate.Width = 33;
			// 
			// labelSetDateTime
			//
			this.labelSetDateTime.FontSizePixels = 22;
			this.labelSetDateTime.Foreground = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.labelSetDateTime.Height = 21;
			this.labelSetDateTime.Left = 5;
			this.labelSetDateTime.Name = "SetDateTimeLabel";
			this.labelSetDateTime.ScreenOwnerName = "DateTimeEdit";
			this.labelSetDateTime.Top = 0;
			this.labelSetDateTime.Width = 99;
			// 
			// dateTimePickerSettingsDate
			//
			this.dateTimePickerSettingsDate.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF();
			this.dateTimePickerSettingsDate.FontFamily = "Arial";
			this.dateTimePickerSettingsDate.FontSizePixels = 18;
			this.dateTimePickerSettingsDate.Foreground = System.Drawing.Color.Black;
			this.dateTimePickerSettingsDate.Format = Peldevio.ApplicationFramework.Controls.DateTimeRoller.DateTimeRollerFormat.Date;
			this.dateTimePickerSettingsDate.Height = 32;
			Peldevio.ApplicationFramework.Controls.DateTimePicker.IncDecDateTimePickerControlInfo dateControlInfo = new Peldevio.ApplicationFramework.Controls.DateTimePicker.IncDecDateTimePickerControlInfo();
            dateControlInfo.DateTimeControlBounds = new System.Drawing.Rectangle(32, 0, 184, 32);
            dateControlInfo.DecrementButtonBounds = new System.Drawing.Rectangle(0, 0, 32, 32);
            dateControlInfo.IncrementButtonBounds = new System.Drawing.Rectangle(216, 0, 32, 32);
            this.dateTimePickerSettingsDate.IncDecDateTimePickerControlInfo = dateControlInfo;
			this.dateTimePickerSettingsDate.IndicatorMargin = new Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(double.NaN, double.NaN, double.NaN, double.NaN);
			this.dateTimePickerSettingsDate.Left = 12;
			this.dateTimePickerSettingsDate.Name = "DateTimePicker";
			this.dateTimePickerSettingsDate.ScreenOwnerName = "DateTimeEdit";
			this.dateTimePickerSettingsDate.Top = 82;
			this.dateTimePickerSettingsDate.Value = new System.DateTime(2012, 1, 25, 13, 3, 3, 113);
			this.dateTimePickerSettingsDate.Width = 248;
			// 
			// dateTimePickerSettingsTime
			//
			this.dateTimePickerSettingsTime.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF();
			this.dateTimePickerSettingsTime.FontFamily = "Arial";
			this.dateTimePickerSettingsTime.FontSizePixels = 18;
			this.dateTimePickerSettingsTime.Foreground = System.Drawing.Color.Black;
			this.dateTimePickerSettingsTime.Format = Peldevio.ApplicationFramework.Controls.DateTimeRoller.DateTimeRollerFormat.Time;
			this.dateTimePickerSettingsTime.Height = 32;
			Peldevio.ApplicationFramework.Controls.DateTimePicker.IncDecDateTimePickerControlInfo timeControlInfo = new Peldevio.ApplicationFramework.Controls.DateTimePicker.IncDecDateTimePickerControlInfo();
            timeControlInfo.DateTimeControlBounds = new System.Drawing.Rectangle(32, 0, 184, 32);
            timeControlInfo.DecrementButtonBounds = new System.Drawing.Rectangle(0, 0, 32, 32);
            timeControlInfo.IncrementButtonBounds = new System.Drawing.Rectangle(216, 0, 32, 32);
            this.dateTimePickerSettingsTime.IncDecDateTimePickerControlInfo = timeControlInfo;
			this.dateTimePickerSettingsTime.IndicatorMargin = new Peldevio.ApplicationFramework.Common.Graphics.Logic.ThicknessCF(double.NaN, double.NaN, double.NaN, double.NaN);
			this.dateTimePickerSettingsTime.Left = 12;
			this.dateTimePickerSettingsTime.Name = "DateTimePicker1";
			this.dateTimePickerSettingsTime.ScreenOwnerName = "DateTimeEdit";
			this.dateTimePickerSettingsTime.Top = 139;
			this.dateTimePickerSettingsTime.Value = new System.DateTime(2012, 1, 25, 13, 3, 3, 140);
			this.dateTimePickerSettingsTime.Width = 248;
			// 
			// DateTimeEdit
			// 
			this.Background = new Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(114)))), ((int)(((byte)(188))))), System.Drawing.Color.FromArgb(((int)(((byte)(86)))), ((int)(((byte)(188)))), ((int)(((byte)(255))))), ((Peldevio.ApplicationFramework.Interfaces.FillDirection)(Peldevio.ApplicationFramework.Interfaces.FillDirection.ForwardDiagonal)));
			this.BorderStyle = ((Peldevio.ApplicationFramework.Interfaces.ScreenBorderStyle)(Peldevio.ApplicationFramework.Interfaces.ScreenBorderStyle.None));
			this.ClientSize = new System.Drawing.Size(272, 240);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.InstanceName = null;
			this.Location = new System.Drawing.Point(0, 0);
			this.ModalScreen = true;
			this.Name = "DateTimeEdit";
			this.PopupScreen = true;
			this.ScreenID = null;
			this.ScreenTitle = "";
			this.StyleName = "";
			this.WindowState = System.Windows.Forms.FormWindowState.Normal;
			((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonOkay)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.labelTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.labelDate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.labelSetDateTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dateTimePickerSettingsDate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dateTimePickerSettingsTime)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
