/*
 * A modal popup dialog lets the user pick a start and an end time for fetching trend history,
 * keeping both in a TrendHistoryData object. The constructor builds the controls and assigns a new
 * TrendHistoryData to HistoryDates, whose setter pushes its dates into the two pickers through the
 * StartDateTime and EndDateTime setters. It then applies the translated texts and wires the button
 * clicks. OK copies the picker values back into HistoryDates only when start is strictly before
 * end; otherwise it shows a warning and the dialog stays open. Cancel sets HistoryDates to null,
 * so callers must check DialogResult or test HistoryDates for null before reading the dates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.DateTimePicker;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Controls.Trend;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.TrendViewer
{
    /// <summary>
    /// Class <c>TrendViewerHistoryDialog</c> is the dialog window used for trend viewer history. It is presenting information to the end user
    /// where he is setting start and end time to fetch history data.
    /// </summary>
    public class TrendViewerHistoryDialog : DialogForm
	{
        /// <summary>
        /// Holds the dates the dialog reads and writes; it is null after Cancel, and the
        /// StartDateTime and EndDateTime getters dereference it without a check.
        /// </summary>
        private TrendHistoryData _historyDates;

        /// <summary>
        /// An explicitly assigned font; while it is null the Font getter falls back to the base
        /// form font.
        /// </summary>
        private Font _font;

        private IContainer components;
        private Peldevio.ApplicationFramework.Controls.Controls.Button buttonOk;
        private Peldevio.ApplicationFramework.Controls.Controls.Button buttonCancel;
        private Peldevio.ApplicationFramework.Controls.Symbol.PictureCF pictureCFHistory;
        private Peldevio.ApplicationFramework.Controls.Controls.Label labelStartTime;
        private Peldevio.ApplicationFramework.Controls.Controls.Label labelEndTime;
        private Peldevio.ApplicationFramework.Controls.Controls.Label controlHeaderLabel;
        private Peldevio.ApplicationFramework.Controls.DateTimePicker.IncDecDateTimePickerControlCF startDateTimePicker;
        private Peldevio.ApplicationFramework.Controls.DateTimePicker.IncDecDateTimePickerControlCF endDateTimePicker;

        #region Constructor
        /// <summary>
        /// Constructor for <c>TrendViewerHistoryDialog</c>.
        /// <para>Constructor is responsible doing initialization for class variables and rest of needs for proper
        /// working of class.</para>
        /// </summary>
        public TrendViewerHistoryDialog()
        {
            // Has to run first, because every later step in the constructor uses the controls
            // created here.
            InitializeComponent();

            // Only the OK icon is loaded at run time; the history symbol itself is set by name in
            // the designer code.
            if (pictureCFHistory != null)
            {
                pictureCFHistory.LoadSystemImage("Button_Graphics.OK_Icon");
            }

            // Must follow control creation, since the HistoryDates setter writes into both
            // pickers.
            HistoryDates = new Trend.TrendHistoryData();

            Translations(); //Set translations
            this.CenterOnScreen();
            // Handlers are attached once, here, so calling Events again would make each click fire
            // twice.
            Events(); //Set all events
        }
        #endregion

        /// <see cref="FontObject.Font"/>
        public override Font Font
        {
            // The null-coalescing operator returns the assigned font when there is one, otherwise
            // the inherited one.
            get { return _font ?? base.Font; }
            set { _font = value; }
        }

        #region Translations
        /// <summary>
        /// Sets the translations.
        /// </summary>
        private void Translations()
        {
            // Texts are looked up by key in this type's resources in the English culture, and each
            // result is then passed through GetTranslation.
            var resourceManager = new ComponentResourceManager(typeof(TrendViewerHistoryDialog));

            buttonOk.Text = resourceManager.GetString("Button_OK", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            buttonCancel.Text = resourceManager.GetString("Button_Cancel", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

            controlHeaderLabel.Text = resourceManager.GetString("Trend_HistoryCaption", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

            labelStartTime.Text = resourceManager.GetString("Trend_StartTime", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            labelEndTime.Text = resourceManager.GetString("Trend_EndTime", MultiLanguageCFExtension.EnglishCulture).GetTranslation();

            this.ApplyResourcesOnForm();
        }

        /// <summary>
        /// Applies the language.
        /// </summary>
        protected override void ApplyLanguage()
        {
            // Translations runs before the base call, so the button and label texts are refreshed
            // whenever the language changes.
            Translations();
            base.ApplyLanguage();
        }
        #endregion

        /// <summary>
        /// Invokes the <see cref="Form.OnLoad" /> method and adjust the font size.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, so the larger picker font is applied once the form has
            // loaded.
            AdjustFontSize();
        }

        /// <summary>
        /// Adjusts the date time pickers' font size.
        /// </summary>
        private void AdjustFontSize()
        {
            startDateTimePicker.SetLargeFontSize();
            endDateTimePicker.SetLargeFontSize();
        }

        #region Properties

        #region Events
        /// <summary>
        /// Sets all events needed for this class.
        /// </summary>
	    private void Events()
	    {
            buttonCancel.Click += BCancel_Click;
	        buttonOk.Click += ButtonOk_Click;
        }

	    /// <summary>
        /// Gets or sets the history dates.
        /// </summary>
        public TrendHistoryData HistoryDates
        {
            get => _historyDates;
            set
            {
                _historyDates = value;
                // A null value only replaces the backing object; the pickers keep showing their
                // last dates, which is what Cancel relies on.
                if (value != null)
                {
                    // Assigning through the properties keeps the object and the pickers in step,
                    // and DateTime.MinValue dates are skipped there.
                    StartDateTime = _historyDates.StartDate;
                    EndDateTime = _historyDates.EndDate;
                }
            }
        }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        /// <value>The end time.</value>
        public DateTime EndDateTime
        {
            // Reads the stored object, not the picker, so edits in the picker show up here only
            // after OK has copied them back.
            get { return HistoryDates.EndDate; }
            set
            {
                // DateTime.MinValue is treated as "no date"; both the stored end date and the
                // picker keep their previous values.
                if (value == DateTime.MinValue)
                    return;

                // The stored date is set before the picker, so the getter returns the new value
                // even while the picker is being updated.
                HistoryDates.EndDate = value;

                endDateTimePicker.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime StartDateTime
        {
            get { return HistoryDates.StartDate; }
            set
            {
                // Same rule as EndDateTime: DateTime.MinValue leaves both the stored start date
                // and the picker unchanged.
                if (value == DateTime.MinValue)
                    return;

                HistoryDates.StartDate = value;

                startDateTimePicker.Value = value;
            }
        }
        #endregion 
        #endregion

        #region Verify Functions
        /// <summary>
        /// Checks the validity of start and end time.
        /// </summary>
        /// <returns><c>true</c> if ok <c>false</c> otherwise.</returns>
        private bool CheckStartEndValidity()
        {
            // Uses a strict comparison, so equal times are rejected; for example, start 12:00:00
            // and end 12:00:00 returns false, while end 12:00:01 returns true.
            return startDateTimePicker.Value < endDateTimePicker.Value;
        }
        #endregion

        #region Events
        /// <summary>
        /// Handles the Click event of the ButtonOk control.
        /// This is the event that is fired everytime the end user click the OK button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        private void ButtonOk_Click(object sender, EventArgs e)
        {
            // The dates are copied into HistoryDates only when the range passes, so a rejected
            // range leaves the stored dates as they were.
            if (CheckStartEndValidity())
            {
                HistoryDates.StartDate = startDateTimePicker.Value;

                HistoryDates.EndDate = endDateTimePicker.Value;

                // The result is set before Close, so the caller sees OK once the modal dialog
                // returns.
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                // When no message box service is registered, the method returns without any
                // feedback and the dialog stays open.
                var messageBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();
                if (messageBoxService == null)
                {
                    return;
                }
                messageBoxService.Show(TextsCF.ErrorMessageStartTimeEndTime.GetTranslation(), TextsCF.Warning.GetTranslation());
            }
        }

        /// <summary>
        /// Handles the Click event of the ButtonCancel control.
        /// This is the event that is fired everytime the end user click the Cancel button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        private void BCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            // Setting DialogResult first and then clearing HistoryDates lets the caller tell a
            // cancel apart from an OK; the null assignment skips the picker update.
            HistoryDates = null;
            Close();
        }
        #endregion

        /// <summary>
        /// Releases the unmanaged resources that are used by the object and, optionally, releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the drawing primitives are handed to
            // the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        protected override void OnInitializeComponent()
		{
            components = new System.ComponentModel.Container();
            var symbolInterval = new SymbolIntervalMapper();
            var symbolInterval1 = new SymbolIntervalMapper();
            var incDecDateTimePickerControlInfo = new IncDecDateTimePickerControlInfo();
            var incDecDateTimePickerControlInfo2 = new IncDecDateTimePickerControlInfo();
            buttonOk = new Peldevio.ApplicationFramework.Controls.Controls.Button();
            buttonCancel = new Peldevio.ApplicationFramework.Controls.Controls.Button();
            pictureCFHistory = new Peldevio.ApplicationFramework.Controls.Symbol.PictureCF();
            labelStartTime = new Peldevio.ApplicationFramework.Controls.Controls.Label();
            labelEndTime = new Peldevio.ApplicationFramework.Controls.Controls.Label();
            controlHeaderLabel = new Peldevio.ApplicationFramework.Controls.Controls.Label();
            startDateTimePicker = new Peldevio.ApplicationFramework.Controls.DateTimePicker.IncDecDateTimePickerControlCF();
            endDateTimePicker = new Peldevio.ApplicationFramework.Controls.DateTimePicker.IncDecDateTimePickerControlCF();
            ((System.ComponentModel.ISupportInitialize)(buttonOk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(buttonCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureCFHistory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(labelStartTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(labelEndTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(controlHeaderLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(startDateTimePicker)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(endDateTimePicker)).BeginInit();
            SuspendLayout();
            // 
            // TrendViewerHistoryDlg
            //
            Background = new BrushCF(Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(114)))), ((int)(((byte)(188))))), Color.FromArgb(((int)(((byte)(86)))), ((int)(((byte)(188)))), ((int)(((byte)(255))))), FillDirection.Vertical);
            BorderStyle = ScreenBorderStyle.Raised;
            ClientSize = new Size(454, 230);
            ControlBox = false;
            buttonOk.Background = new BrushCF(Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), FillDirection.ForwardDiagonal);
            buttonOk.BorderBrush = new BrushCF(Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), Color.Empty, FillDirection.None);
            buttonOk.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            buttonOk.FontSizePixels = 12;
            buttonOk.Foreground = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            buttonOk.Height = 40;
            buttonOk.IndicatorMargin = null;
            buttonOk.Left = 345;
            buttonOk.Name = "buttonOk";
            buttonOk.ScreenOwnerName = "TrendViewerHistoryDlg";
            buttonOk.SymbolIntervalMapper = symbolInterval;
            buttonOk.TextHeight = 14;
            buttonOk.TextValue = 0D;
            buttonOk.TextWidth = 91;
            buttonOk.Top = 181;
            buttonOk.Value = 0D;
            buttonOk.Width = 97;
            // 
            // buttonCancel
            //
            buttonCancel.Background = new BrushCF(Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127))))), Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), FillDirection.ForwardDiagonal);
            buttonCancel.BorderBrush = new BrushCF(Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))), Color.Empty, FillDirection.None);
            buttonCancel.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            buttonCancel.FontSizePixels = 12;
            buttonCancel.Foreground = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            buttonCancel.Height = 40;
            buttonCancel.IndicatorMargin = null;
            buttonCancel.Left = 241;
            buttonCancel.Name = "buttonCancel";
            buttonCancel.ScreenOwnerName = "TrendViewerHistoryDlg";
            buttonCancel.SymbolIntervalMapper = symbolInterval1;
            buttonCancel.TextHeight = 14;
            buttonCancel.TextValue = 0D;
            buttonCancel.TextWidth = 91;
            buttonCancel.Top = 181;
            buttonCancel.Value = 0D;
            buttonCancel.Width = 97;
            // 
            // pictureCFHistory
            //
            pictureCFHistory.Height = 106;
            pictureCFHistory.Left = 8;
            pictureCFHistory.Name = "pictureCFHistory";
            pictureCFHistory.ScreenOwnerName = "TrendViewerHistoryDlg";
            pictureCFHistory.SymbolName = "Logo_Graphics.History_Icon";
            pictureCFHistory.Top = 69;
            pictureCFHistory.Transparent = true;
            pictureCFHistory.Width = 104;
            // 
            // labelStartTime
            //
            labelStartTime.AutoSize = false;
            labelStartTime.FontSizePixels = 16;
            labelStartTime.Foreground = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            labelStartTime.Height = 23;
            labelStartTime.Left = 120;
            labelStartTime.Name = "labelStartTime";
            labelStartTime.ScreenOwnerName = "TrendViewerHistoryDlg";
            labelStartTime.TextVerticalAlignment = "";
            labelStartTime.Top = 110;
            labelStartTime.Width = 284;
            // 
            // labelEndTime
            //
            labelEndTime.AutoSize = false;
            labelEndTime.FontSizePixels = 16;
            labelEndTime.Foreground = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            labelEndTime.Height = 23;
            labelEndTime.Left = 119;
            labelEndTime.Name = "labelEndTime";
            labelEndTime.ScreenOwnerName = "TrendViewerHistoryDlg";
            labelEndTime.TextVerticalAlignment = "";
            labelEndTime.Top = 52;
            labelEndTime.Width = 278;
            // 
            // controlHeaderLabel
            //
            controlHeaderLabel.FontSizePixels = 22;
            controlHeaderLabel.Foreground = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            controlHeaderLabel.Height = 21;
            controlHeaderLabel.Left = 112;
            controlHeaderLabel.Name = "controlHeaderLabel";
            controlHeaderLabel.ScreenOwnerName = "TrendViewerHistoryDlg";
            controlHeaderLabel.Top = 5;
            controlHeaderLabel.Width = 73;
            // 
            // startDateTimePicker
            //
            startDateTimePicker.Background = new BrushCF();
            startDateTimePicker.FontFamily = "Microsoft Sans Serif";
            startDateTimePicker.FontSizePixels = 18;
            startDateTimePicker.Foreground = Color.Black;
            startDateTimePicker.Format = Peldevio.ApplicationFramework.Controls.DateTimeRoller.DateTimeRollerFormat.DateTime;
            startDateTimePicker.Height = 32;
            incDecDateTimePickerControlInfo.DateTimeControlBounds = new Rectangle(32, 0, 255, 32);
            incDecDateTimePickerControlInfo.DecrementButtonBounds = new Rectangle(0, 0, 32, 32);
            incDecDateTimePickerControlInfo.IncrementButtonBounds = new Rectangle(287, 0, 32, 32);
            startDateTimePicker.IncDecDateTimePickerControlInfo = incDecDateTimePickerControlInfo;
            startDateTimePicker.IndicatorMargin = new ThicknessCF(double.NaN, double.NaN, double.NaN, double.NaN);
            startDateTimePicker.Left = 123;
            startDateTimePicker.Name = "startDateTimePicker";
            startDateTimePicker.ScreenOwnerName = "TrendViewerHistoryDlg";
            startDateTimePicker.Top = 74;
            startDateTimePicker.Value = new DateTime(2012, 1, 25, 12, 22, 38, 833);
            startDateTimePicker.Width = 319;
            // 
            // endDateTimePicker
            //
            endDateTimePicker.Background = new BrushCF();
            endDateTimePicker.FontFamily = "Microsoft Sans Serif";
            endDateTimePicker.FontSizePixels = 18;
            endDateTimePicker.Foreground = Color.Black;
            endDateTimePicker.Format = Peldevio.ApplicationFramework.Controls.DateTimeRoller.DateTimeRollerFormat.DateTime;
            endDateTimePicker.Height = 32;
            incDecDateTimePickerControlInfo2.DateTimeControlBounds = new Rectangle(32, 0, 255, 32);
            incDecDateTimePickerControlInfo2.DecrementButtonBounds = new Rectangle(0, 0, 32, 32);
            incDecDateTimePickerControlInfo2.IncrementButtonBounds = new Rectangle(287, 0, 32, 32);
            endDateTimePicker.IncDecDateTimePickerControlInfo = incDecDateTimePickerControlInfo2;
            endDateTimePicker.IndicatorMargin = new ThicknessCF(double.NaN, double.NaN, double.NaN, double.NaN);
            endDateTimePicker.Left = 123;
            endDateTimePicker.Name = "endDateTimePicker";
            endDateTimePicker.ScreenOwnerName = "TrendViewerHistoryDlg";
            endDateTimePicker.Top = 132;
            endDateTimePicker.Value = new DateTime(2012, 1, 25, 12, 22, 38, 843);
            endDateTimePicker.Width = 319;
            // 
            // TrendViewerHistoryDlg
            // 
            DrawingPrimitives.Add(buttonOk);
            DrawingPrimitives.Add(buttonCancel);
            DrawingPrimitives.Add(pictureCFHistory);
            DrawingPrimitives.Add(labelStartTime);
            DrawingPrimitives.Add(labelEndTime);
            DrawingPrimitives.Add(controlHeaderLabel);
            DrawingPrimitives.Add(startDateTimePicker);
            DrawingPrimitives.Add(endDateTimePicker);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            InstanceName = null;
            Location = new Point(0, 0);
            ModalScreen = true;
            Name = "TrendViewerHistoryDlg";
            PopupScreen = true;
            ScreenID = null;
            ScreenTitle = "";
            StyleName = "HMI_Dark";
            WindowState = FormWindowState.Normal;
            ((System.ComponentModel.ISupportInitialize)(buttonOk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(buttonCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureCFHistory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(labelStartTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(labelEndTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(controlHeaderLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(startDateTimePicker)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(endDateTimePicker)).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Gets the <see cref="FontObject"/> of the form's header.
        /// </summary>
        /// <value>The header object.</value>
        protected override FontObject HeaderObject
        {
            // The header label is the font object the base form uses for the dialog header.
            get { return controlHeaderLabel; }
        }
        #endregion
    }
}
