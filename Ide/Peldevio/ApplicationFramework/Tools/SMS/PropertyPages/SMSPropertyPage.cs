/*
 * Shows and edits the settings of the SMS output device that the device manager service returns
 * when the page is built. The constructor fills the text boxes from that device. Validate checks
 * the three numeric boxes and only then writes all five values back. If no device was found, the
 * boxes stay empty and Validate reports failure.
 */
namespace Peldevio.ApplicationFramework.Tools.SMS.PropertyPages
{
    using System;
    using System.Windows.Controls;

    using Core.Api.Service;

    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Controls.PropertySheet;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;

    public partial class SMSPropertyPage : PropertyPage
    {
        private readonly ISMSDevice smsDevice;

        public SMSPropertyPage()
        {
            this.InitializeComponent();
            // The device is fetched once, and the same instance is read by InitControls and
            // written by OnPropertyPageOk. It must be set after InitializeComponent creates the
            // text boxes and before InitControls reads it.
            smsDevice = DeviceManagerService.GetOutputDevice<ISMSDevice>();
            this.InitControls();
            this.HelpId = Help.HelpTagSMS;
        }

        private IMessageBoxServiceIde MessageBoxService => ServiceContainerCF.GetService<IMessageBoxServiceIde>();

        private void InitControls()
        {
            if (smsDevice == null)
            {
                return;
            }

            this.m_URLTextBox.Text = this.smsDevice.URL;

            this.m_CodePageTextBox.Text = this.smsDevice.CodePage.ToString();
            this.m_TimeIntervalTextBox.Text = this.smsDevice.TimeInterval.ToString();
            this.m_BodyTextBox.Text = this.smsDevice.Body;

            this.m_RetrySendingTextBox.Text = this.smsDevice.RetrySending.ToString();
        }

        public override bool Validate()
        {
            return this.OnPropertyPageOk();
        }

        private bool OnPropertyPageOk()
        {
            if (this.smsDevice == null)
            {
                return false;
            }

            // The checks run in the order retry, interval, code page and stop at the first
            // failure, so each call shows at most one error box.
            if (!this.ValidateInput(this.m_RetrySendingTextBox.Text, TextsIde.SMSPropertyPage_RetrySending))
            {
                return false;
            }

            if (!this.ValidateInput(this.m_TimeIntervalTextBox.Text, TextsIde.SMSPropertyPage_TimeInterval))
            {
                return false;
            }

            if (!this.ValidateInput(this.m_CodePageTextBox.Text, TextsIde.SMSPropertyPage_CodePage))
            {
                return false;
            }

            // This point is reached only when all three numbers parsed as positive, so the
            // Convert.ToInt32 calls below get valid text. URL and body are copied unchecked, and
            // nothing is written if any check failed.
            this.smsDevice.URL = this.m_URLTextBox.Text;
            this.smsDevice.RetrySending = Convert.ToInt32(this.m_RetrySendingTextBox.Text);
            this.smsDevice.TimeInterval = Convert.ToInt32(this.m_TimeIntervalTextBox.Text);
            this.smsDevice.CodePage = Convert.ToInt32(this.m_CodePageTextBox.Text);
            this.smsDevice.Body = this.m_BodyTextBox.Text;

            return true;
        }

        private bool ValidateInput(string number, string textBoxName)
        {
            try
            {
                // Zero or a negative number fails here, for example "0". Text that is not an
                // integer or exceeds Int32, such as "abc" or "3000000000", throws and lands in the
                // catch. An input of "5" returns true.
                if (int.Parse(number) <= 0)
                {
                    return this.ShowValueErrorMessageBox(number, textBoxName);
                }
            }
            catch
            {
                return this.ShowValueErrorMessageBox(number, textBoxName);
            }

            return true;
        }

        private bool ShowValueErrorMessageBox(string number, string textBoxName)
        {
            ((IMessageBoxServiceCF)this.MessageBoxService).Show(
                string.Format(TextsIde.TheInputValueMustBeAPositiveInteger, textBoxName),
                string.Format(TextsIde.ValueError, textBoxName),
                (PeldevioMessageBoxButtons)System.Windows.Forms.MessageBoxButtons.OK,
                (PeldevioMessageBoxIcon)System.Windows.Forms.MessageBoxIcon.Error,
                (PeldevioDialogResult)System.Windows.Forms.DialogResult.OK);
            // Always false, so callers can return this result directly as the validation outcome.
            return false;
        }

        private IDeviceManagerService DeviceManagerService => ServiceContainerCF.GetServiceSafe<IDeviceManagerService>();
    }
}
