namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer.PropertyPages
{
    using Peldevio.ApplicationFramework.Common.Constants;
    using Peldevio.ApplicationFramework.Controls.PropertySheet;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;

    /// <summary>
    /// Interaction logic for PrintSettingsPropertyPage.xaml
    /// </summary>
    public partial class PrintSettingsPropertyPage

        : PropertyPage

    {
        #region Private Members
        private IPrinterDistributor _PrinterDistributor;
        #endregion Private Members

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PrintSettingsPropertyPage" /> class.
        /// </summary>
        public PrintSettingsPropertyPage()
        {
            this.InitializeComponent();
            this.HelpId = HelpIds.Login_Printer_Dialog;
        }
        #endregion Constructor

        #region PropertyPage_Overrides
        /// <summary>
        /// Show the property page.
        /// </summary>
        /// <param name="propertyObject">Property Object</param>
        public override void Show(object propertyObject)
        {
            // invoke the parents show method to implement the base functionality
            base.Show(propertyObject);

            // extract the AlarmDistributor object, from the propertyObject
            var alarmDistributor = (IAlarmDistributorServer)propertyObject;

            // extract the printerDistributor object, from the AlarmDistributor object
            this.PrinterDistributor = alarmDistributor.DistributorFactory.PrinterDistributor;

            // initialize the controls with the printerDistributor 
            this.InitControls();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or set property for Printer Distributor
        /// </summary>
        private IPrinterDistributor PrinterDistributor
        {
            get
            {
                return this._PrinterDistributor;
            }

            set
            {
                this._PrinterDistributor = value;
            }
        }
        #endregion Properties

        /// <summary>
        /// Gets Message Service (if it exists)
        /// </summary>
        private IMessageBoxServiceIde MessageService
        {
            get
            {
                IMessageBoxServiceIde service = Core.Api.Service.ServiceContainerCF.GetService<IMessageBoxServiceIde>();
                // Yields null when no message box service is registered; the validation methods
                // call Show on this result without a null check.
                return service ?? null;
            }
        }

        #region Private Methods
        /// <summary>
        /// To initialize all the controls
        /// </summary>
        private void InitControls()
        {
            // add all the items
            this.FillFontSizeComboBox();

            // The two buffer text boxes follow the stored IsBufferRequired flag, matching what the
            // checkbox click handler does later.
            m_BufferMaxAlarmTextBox.IsEnabled = this.PrinterDistributor.IsBufferRequired;
            m_BufferWaitTimeTextBox.IsEnabled = this.PrinterDistributor.IsBufferRequired;

            m_EnableAlarmCheckBox.IsChecked = this.PrinterDistributor.IsBufferRequired;

            // The stored numbers are shown as they are; they are checked against their ranges only
            // when the page is applied.
            m_BufferWaitTimeTextBox.Text = this.PrinterDistributor.BufferWaitingTime.ToString();
            mlToPrintMessageHeaderTextBox.Text = PrinterDistributor.Body;
            m_BufferMaxAlarmTextBox.Text = this.PrinterDistributor.BufferMaxAlarms.ToString();
        }

        /// <summary>
        /// Called when the page is being committed; returning false keeps the page open, and
        /// nothing is written to the distributor unless both buffer values pass.
        /// </summary>
        public override bool Validate()
        {
            return ApplyPropertyPage();
        }


        /// <summary>
        /// To Apply the Settings.
        /// </summary>
        /// <returns>Success Flag</returns>
        private bool ApplyPropertyPage()
        {
            int bufferWaitingTime;

            // Both values are checked before any property is assigned, so a failed check leaves
            // the distributor untouched rather than half updated.
            if (!this.GetAndValidBufferWaitTime(out bufferWaitingTime))
            {
                return false;
            }

            int bufferMaxAlarms;
            if (!this.GetAndValidBufferMaxAlarms(out bufferMaxAlarms))
            {
                return false;
            }

            // From here on every assignment is unconditional; only the two buffer values went
            // through validation.
            this.PrinterDistributor.Body = this.mlToPrintMessageHeaderTextBox.Text;
            
            // set the properties, after conversions
            this.PrinterDistributor.FontSize = Convert.ToInt32(this.m_FontSizeComboBox.Text);
            this.PrinterDistributor.BufferMaxAlarms = bufferMaxAlarms;
            this.PrinterDistributor.BufferWaitingTime = bufferWaitingTime;
            // The checkbox is written last, after the buffer values it governs; IsChecked.Value
            // assumes the checkbox is never left in the indeterminate state.
            this.PrinterDistributor.IsBufferRequired = this.m_EnableAlarmCheckBox.IsChecked.Value;

            return true;
          }

        /// <summary>
        /// This handles Click only, so setting IsChecked from code, as InitControls does, does not
        /// run it; that is why InitControls sets the enabled states itself.
        /// </summary>
        private void EnableAlarmCheckBoxClickEvent(object sender, RoutedEventArgs e)
        {
            var isChecked = this.m_EnableAlarmCheckBox.IsChecked.Value;
            this.m_BufferMaxAlarmTextBox.IsEnabled = isChecked;
            this.m_BufferWaitTimeTextBox.IsEnabled = isChecked;
        }

        /// <summary>
        /// Gets and validates the buffer Wait Time.
        /// </summary>
        /// <param name="buffertWaitingTime">Buffer wait Time</param>
        /// <returns>Success Flag</returns>
        private bool GetAndValidBufferWaitTime(out int buffertWaitingTime)
        {
            // When buffering is enabled, this starting value is overwritten by TryParse, which
            // sets 0 on a parse failure.
            buffertWaitingTime = 1;
            // With buffering off, the text box may hold anything, so its text is ignored and the
            // stored value is kept unchanged.
            if (!this.m_EnableAlarmCheckBox.IsChecked.Value)
            {
                // return the current value, because the parameter is disabled
                buffertWaitingTime = this.PrinterDistributor.BufferWaitingTime;
                return true;
            }

            // Accepts 1 to 1440 minutes, that is up to 24 hours; for example " 30 " trims to 30
            // and passes, while "0", "1441" or "abc" show the error.
            if (!int.TryParse(this.m_BufferWaitTimeTextBox.Text.Trim(), out buffertWaitingTime)
                || buffertWaitingTime <= 0 || buffertWaitingTime > 1440)
            {
                this.MessageService.Show(TextsIde.TheMaxWaitTimeMustBeWithin1To1440Minutes, TextsIde.MaxWaitTimeError, (PeldevioMessageBoxButtons)MessageBoxButtons.OK, (PeldevioMessageBoxIcon)MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets and validates the buffer MaxAlarms.
        /// </summary>
        /// <param name="bufferMaxAlarms">Buffer Max Alarms.</param>
        /// <returns>Success Flag</returns>
        private bool GetAndValidBufferMaxAlarms(out int bufferMaxAlarms)
        {
            // When buffering is enabled, this starting value is overwritten by TryParse, which
            // sets 0 on a parse failure.
            bufferMaxAlarms = 1;
            if (!this.m_EnableAlarmCheckBox.IsChecked.Value)
            {
                // return the current value, because the parameter is disabled
                bufferMaxAlarms = this.PrinterDistributor.BufferMaxAlarms;
                return true;
            }

            // Accepts 1 to 1000 alarms after trimming; for example "1000" passes, while "1001" or
            // an empty box shows the error.
            if (!int.TryParse(this.m_BufferMaxAlarmTextBox.Text.Trim(), out bufferMaxAlarms)
                || bufferMaxAlarms <= 0 || bufferMaxAlarms > 1000)
            {
                this.MessageService.Show(TextsIde.TheMaximumNoOfAlarmsMustBeWithin1To1000, TextsIde.MaximumAlarmsError, (PeldevioMessageBoxButtons)MessageBoxButtons.OK, (PeldevioMessageBoxIcon)MessageBoxIcon.Error);
                return false;
            }

            return true;
        }
        #endregion
    }
}
