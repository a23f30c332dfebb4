/*
 * A device-configuration panel for printer alarm distribution. It finds the alarm distributor
 * server through a lazily obtained global reference service, copies the printer distributor's body
 * text, buffering flag, buffer limits and font size into controls, and writes them back on save.
 * SaveValues first checks the two numeric text boxes against inclusive ranges; on failure it shows
 * a translated message box and stops. Otherwise it assigns every property and saves the server's
 * configuration files. The buffering check box enables or disables the two buffer text boxes, and
 * the constructor fills the font-size list before initialization runs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Dialogs.Devices;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Thread = System.Threading.Thread;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.AlarmDistributor
{
    /// <summary>
    /// Class that controls settings which are specific to Alarm Distributor.
    /// </summary>
    public class PrintSettings : DeviceConfigurationBase
    {
        #region Declare class variables ...

        /// <summary>
        /// Wrapped in ILazy so the service is resolved on first use rather than at construction.
        /// </summary>
        private readonly ILazy<IGlobalReferenceService> _globalReferenceServiceLazy;

        /// <summary>
        /// Inclusive bounds for the buffer waiting time in minutes; 1440 is 24 hours.
        /// </summary>
        const int _minWaitTime = 1;
        const int _maxWaitTime = 1440;
        /// <summary>
        /// Inclusive bounds for the buffer's maximum alarm count; for example, "0" and "1001" are
        /// rejected and "1000" is accepted.
        /// </summary>
        const int _maxAlarmsMinValue = 1;
        const int _maxAlarmsMaxValue = 1000;

        private IAlarmDistributorServer AlarmDistributorServer
        {
            get
            {
                // Looked up by the key "AlarmDistributor" on every access, so each
                // PrinterDistributor read resolves the server again.
                return _globalReferenceServiceLazy.Value.GetObject<IAlarmDistributorServer>("AlarmDistributor");
            }
        }
        /// <summary>
        /// gets the printer Distributor
        /// </summary>
        public IPrinterDistributor PrinterDistributor
        {
            get
            {
                return AlarmDistributorServer.DistributorFactory.PrinterDistributor;
            }
        }

        #endregion

        #region Constructor and  / Destructor ...

        /// <summary>
        /// Default Constructor of Print Settings control.
        /// </summary>
        public PrintSettings()
            : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        /// <summary>
        /// Constructor of Print Settings control to facilitate mock test
        /// </summary>
        /// <param name="globalReferenceService">global reference service</param>
        public PrintSettings(ILazy<IGlobalReferenceService> globalReferenceService)
        {
            // Rejects a null service before anything depends on it.
            Assert.IsNotNull(globalReferenceService, "globalReferenceService");
            _globalReferenceServiceLazy = globalReferenceService;
            InitializeComponent();
            this.ApplyResourcesOnForm();
            // Fills the list before SetupAndInitialize, so any selection made against it during
            // initialization can match an item.
            SetupBufferMaxAlarms();  
            SetupAndInitialize();
            // The CheckStateChanged handler is attached only below, so up to here the enabled
            // state is synced by explicit calls.
            UpdateBufferingControls();
            ButtonSubmit.Click += OnSubmitButtonClick;
            ButtonCancel.Click += OnCancelButtonClick;
            checkBoxEnableAlarmStatusBuffering.CheckStateChanged += CheckBoxEnableAlarmStatusBufferingCheckStateChanged;
        }


        #endregion
        #region Initialize Controls ...

        private void SetupBufferMaxAlarms()
        {
            // Holds 14 fixed values: 8 to 12 in steps of 1, then 14 to 30 in steps of 2.
            int[] _bufferMaxAlarms = new int[]{8,9,10,11,12,14,16,18,20,22,24,26,28,30};
            for (int i = 0; i < _bufferMaxAlarms.Length; i++)
            {
                int _bufferMaxAlarmValue =_bufferMaxAlarms[i];
                // Adds the values as strings, so the string comparison made by InitControls and
                // the Convert.ToInt32 in SaveValues both work on them.
                comboBoxBufferMaxAlarms.Items.Add(_bufferMaxAlarmValue.ToString());               
            }
        }

        protected override void InitControls()
        {
            textBoxTextBody.Text = PrinterDistributor.Body;
            checkBoxEnableAlarmStatusBuffering.Checked = (PrinterDistributor.IsBufferRequired);
            textBoxBufferMaxAlarms.Text = PrinterDistributor.BufferMaxAlarms.ToString();            
            textBoxBufferWaitingTime.Text = PrinterDistributor.BufferWaitingTime.ToString();            
            // Selects the item whose text equals the stored FontSize, for example 12 becomes "12".
            comboBoxBufferMaxAlarms.SelectedItem = PrinterDistributor.FontSize.ToString();

            // Needed because setting Checked above may run before the check-box handler is
            // attached.
            UpdateBufferingControls();
        }

        private void UpdateBufferingControls()
        {
            // Only the two buffer text boxes follow the check box; the body text and font-size
            // list stay enabled.
            textBoxBufferMaxAlarms.Enabled = (checkBoxEnableAlarmStatusBuffering.Checked);
            textBoxBufferWaitingTime.Enabled = (checkBoxEnableAlarmStatusBuffering.Checked);
        }
        #endregion

        #region Event Handlers ...

        /// <summary>
        /// Saves the configured values.
        /// </summary>
        protected override bool SaveValues()
        {

            // Short-circuits: when the alarm count fails, the waiting time is not checked, so at
            // most one message box appears. Both fields are validated even when buffering is
            // disabled.
            if (!IsAccessToBufferMaxAlarmsValid() || !IsAccessToWaitingTimeValid())
            {
                return false;
            }
            PrinterDistributor.Body = textBoxTextBody.Text;
            PrinterDistributor.IsBufferRequired = checkBoxEnableAlarmStatusBuffering.Checked;

            // These conversions cannot fail here because the same strings already passed
            // Int32.Parse during validation.
            PrinterDistributor.BufferMaxAlarms = Convert.ToInt32(textBoxBufferMaxAlarms.Text);
            PrinterDistributor.BufferWaitingTime = Convert.ToInt32(textBoxBufferWaitingTime.Text);
            // With no selection SelectedItem is null, and Convert.ToInt32 then yields 0.
            PrinterDistributor.FontSize = Convert.ToInt32(comboBoxBufferMaxAlarms.SelectedItem);
            // Runs only after every property is assigned, so the saved files reflect the whole
            // form.
            AlarmDistributorServer.SaveConfigurationFiles();
            return (true);
        }

        private bool IsAccessToBufferMaxAlarmsValid()
        {
            bool AccessToBufferMaxAlarmsValid;
            try
            {
                // Int32.Parse throws on empty or non-numeric text and on values outside the int
                // range; the catch below treats all of these like an out-of-range number.
                int maxAlarms =
                    Int32.Parse(textBoxBufferMaxAlarms.Text);

                if (maxAlarms >= _maxAlarmsMinValue && maxAlarms <= _maxAlarmsMaxValue)
                {
                    AccessToBufferMaxAlarmsValid = true;
                }                
                else
                {
                    MessageBox.Show(TextsCF.TheMaximumNoOfAlarmsMustBeWithin1To1000.GetTranslation());
                    AccessToBufferMaxAlarmsValid = false;
                }
            }
            catch
            {
                MessageBox.Show(TextsCF.TheMaximumNoOfAlarmsMustBeWithin1To1000.GetTranslation());
                AccessToBufferMaxAlarmsValid = false;
            }
            return AccessToBufferMaxAlarmsValid;
        }

        private bool IsAccessToWaitingTimeValid()
        {
         bool AccessToWaitingTimeValid;
            try
            {
                // Parsed with the same rules as the alarm count; "1440" passes, while "0" or
                // "1441" shows the message.
                int waitTime =
                    Int32.Parse(textBoxBufferWaitingTime.Text);

                if (waitTime >= _minWaitTime &&
                    waitTime <= _maxWaitTime)
                {
                    AccessToWaitingTimeValid = true;
                }
                else
                {
                    MessageBox.Show(TextsCF.TheMaxWaitTimeMustBeWithin1To1440Minutes.GetTranslation());
                    AccessToWaitingTimeValid = false;
                }
            }
            catch
            {
                MessageBox.Show(TextsCF.TheMaxWaitTimeMustBeWithin1To1440Minutes.GetTranslation());
                AccessToWaitingTimeValid = false;
            }

            return (AccessToWaitingTimeValid);
        }

        void CheckBoxEnableAlarmStatusBufferingCheckStateChanged(object sender, EventArgs e)
        {
            // Keeps the buffer text boxes enabled only while buffering is checked.
            UpdateBufferingControls();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Releases designer components only on an explicit dispose and only when the container
            // exists.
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
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintSettings));
            this.labelSubject = new System.Windows.Forms.Label();
            this.textBoxBufferMaxAlarms = new System.Windows.Forms.TextBox();
            this.labelBufferMaximumAlarms = new System.Windows.Forms.Label();
            this.labelBufferWaitingTime = new System.Windows.Forms.Label();
            this.textBoxBufferWaitingTime = new System.Windows.Forms.TextBox();
            this.labelBufferTime = new System.Windows.Forms.Label();
            this.checkBoxEnableAlarmStatusBuffering = new System.Windows.Forms.CheckBox();
            this.labelAlarmBuffering = new System.Windows.Forms.Label();
            this.labelBody = new System.Windows.Forms.Label();
            this.textBoxTextBody = new System.Windows.Forms.TextBox();
            this.labelFontSize = new System.Windows.Forms.Label();
            this.comboBoxBufferMaxAlarms = new System.Windows.Forms.ComboBox();
            this.labelpoints = new System.Windows.Forms.Label();
            this.ButtonSubmit = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.panelGenSettings = new System.Windows.Forms.Panel();
            this.panelGenSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSubject
            // 
            resources.ApplyResources(this.labelSubject, "labelSubject");
            this.labelSubject.Name = "labelSubject";
            // 
            // textBoxBufferMaxAlarms
            // 
            resources.ApplyResources(this.textBoxBufferMaxAlarms, "textBoxBufferMaxAlarms");
            this.textBoxBufferMaxAlarms.Name = "textBoxBufferMaxAlarms";
            // 
            // labelBufferMaximumAlarms
            // 
            resources.ApplyResources(this.labelBufferMaximumAlarms, "labelBufferMaximumAlarms");
            this.labelBufferMaximumAlarms.Name = "labelBufferMaximumAlarms";
            // 
            // labelBufferWaitingTime
            // 
            resources.ApplyResources(this.labelBufferWaitingTime, "labelBufferWaitingTime");
            this.labelBufferWaitingTime.Name = "labelBufferWaitingTime";
            // 
            // textBoxBufferWaitingTime
            // 
            resources.ApplyResources(this.textBoxBufferWaitingTime, "textBoxBufferWaitingTime");
            this.textBoxBufferWaitingTime.Name = "textBoxBufferWaitingTime";
            // 
            // labelBufferTime
            // 
            resources.ApplyResources(this.labelBufferTime, "labelBufferTime");
            this.labelBufferTime.Name = "labelBufferTime";
            // 
            // checkBoxEnableAlarmStatusBuffering
            // 
            resources.ApplyResources(this.checkBoxEnableAlarmStatusBuffering, "checkBoxEnableAlarmStatusBuffering");
            this.checkBoxEnableAlarmStatusBuffering.Name = "checkBoxEnableAlarmStatusBuffering";
            // 
            // labelAlarmBuffering
            // 
            resources.ApplyResources(this.labelAlarmBuffering, "labelAlarmBuffering");
            this.labelAlarmBuffering.Name = "labelAlarmBuffering";
            // 
            // labelBody
            // 
            resources.ApplyResources(this.labelBody, "labelBody");
            this.labelBody.Name = "labelBody";
            // 
            // textBoxTextBody
            // 
            this.textBoxTextBody.AcceptsReturn = true;
            resources.ApplyResources(this.textBoxTextBody, "textBoxTextBody");
            this.textBoxTextBody.Name = "textBoxTextBody";
            // 
            // labelFontSize
            // 
            resources.ApplyResources(this.labelFontSize, "labelFontSize");
            this.labelFontSize.Name = "labelFontSize";
            // 
            // comboBoxBufferMaxAlarms
            // 
            resources.ApplyResources(this.comboBoxBufferMaxAlarms, "comboBoxBufferMaxAlarms");
            this.comboBoxBufferMaxAlarms.Name = "comboBoxBufferMaxAlarms";
            // 
            // labelpoints
            // 
            resources.ApplyResources(this.labelpoints, "labelpoints");
            this.labelpoints.Name = "labelpoints";
            // 
            // ButtonSubmit
            // 
            resources.ApplyResources(this.ButtonSubmit, "ButtonSubmit");
            this.ButtonSubmit.Name = "ButtonSubmit";
            // 
            // ButtonCancel
            // 
            resources.ApplyResources(this.ButtonCancel, "ButtonCancel");
            this.ButtonCancel.Name = "ButtonCancel";
            // 
            // panelGenSettings
            // 
            resources.ApplyResources(this.panelGenSettings, "panelGenSettings");
            this.panelGenSettings.Controls.Add(this.labelSubject);
            this.panelGenSettings.Controls.Add(this.textBoxBufferMaxAlarms);
            this.panelGenSettings.Controls.Add(this.labelBufferMaximumAlarms);
            this.panelGenSettings.Controls.Add(this.labelBufferWaitingTime);
            this.panelGenSettings.Controls.Add(this.textBoxBufferWaitingTime);
            this.panelGenSettings.Controls.Add(this.labelBufferTime);
            this.panelGenSettings.Controls.Add(this.checkBoxEnableAlarmStatusBuffering);
            this.panelGenSettings.Controls.Add(this.labelAlarmBuffering);
            this.panelGenSettings.Controls.Add(this.labelBody);
            this.panelGenSettings.Controls.Add(this.textBoxTextBody);
            this.panelGenSettings.Controls.Add(this.labelFontSize);
            this.panelGenSettings.Controls.Add(this.comboBoxBufferMaxAlarms);
            this.panelGenSettings.Controls.Add(this.labelpoints);
            this.panelGenSettings.Name = "panelGenSettings";
            // 
            // PrintSettings
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.ButtonSubmit);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.panelGenSettings);
            this.Name = "PrintSettings";
            this.panelGenSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Class variable declarations ...

        /// <summary>
        /// Designer component container, disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private Label labelSubject;
        private TextBox textBoxBufferMaxAlarms;
        private Label labelBufferMaximumAlarms;
        private Label labelBufferWaitingTime;
        private TextBox textBoxBufferWaitingTime;
        private Label labelBufferTime;
        private CheckBox checkBoxEnableAlarmStatusBuffering;
        private Label labelAlarmBuffering;
        private Label labelBody;
        private TextBox textBoxTextBody;
        private Label labelFontSize;
        /// <summary>
        /// Despite its name, this list supplies PrinterDistributor.FontSize in InitControls and
        /// SaveValues.
        /// </summary>
        private ComboBox comboBoxBufferMaxAlarms;
        private Label labelpoints;
        private Button ButtonSubmit;
        private Button ButtonCancel;
        private Panel panelGenSettings;

        #endregion

    }
}
