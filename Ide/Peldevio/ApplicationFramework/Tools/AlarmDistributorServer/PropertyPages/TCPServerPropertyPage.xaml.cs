/*
 * Shows and edits the TCP port of one alarm distributor server, which is found through the global
 * reference service under a fixed name. The text box is filled from the server when the page is
 * built. Validate parses the text and, on success, writes the port straight back to the server.
 * When the server cannot be found, the box stays empty and validation fails without a message.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer.PropertyPages;

public partial class TCPServerPropertyPage : Peldevio.ApplicationFramework.Controls.PropertySheet.PropertyPage
{
    private IGlobalReferenceService globalReferenceService;

    public TCPServerPropertyPage()
    {
        this.InitializeComponent();
        base.HelpId = "TcpServerPropertySheetHelpId";
        this.InitControls();
    }

    private IAlarmDistributorServer Server
    {
        // Looked up again on every access, so InitControls and ValidatePortNumber each query the
        // reference service more than once.
        get
        {
            if (this.GlobalReferenceService == null)
            {
                return null;
            }
            return this.GlobalReferenceService.GetObject<IAlarmDistributorServer>("AlarmServer127.0.0.1_550");
        }
    }

    private IGlobalReferenceService GlobalReferenceService
    {
        get
        {
            if (this.globalReferenceService == null)
            {
                // A null result is not kept, so the lookup is tried again on the next access.
                this.globalReferenceService = ServiceContainerCF.GetServiceSafe<IGlobalReferenceService>();
            }
            return this.globalReferenceService;
        }
    }

    private void InitControls()
    {
        if (this.Server == null)
        {
            return;
        }
        this.m_PortNumberTextBox.Text = this.Server.PortNumber.ToString();
    }

    public override bool Validate()
    {
        return this.ValidatePortNumber();
    }

    private bool ValidatePortNumber()
    {
        if (this.Server == null)
        {
            return false;
        }
        if (!this.TryGetPortNumber(out var result))
        {
            return false;
        }
        // Validation itself commits the new port to the server, so a true result means the change
        // has already been applied.
        this.Server.PortNumber = result;
        return true;
    }

    private bool TryGetPortNumber(out int result)
    {
        // Surrounding whitespace is ignored; any other text, a number outside 1 to 65535 or
        // int overflow fails and shows the error box when that service is available.
        if (int.TryParse(this.m_PortNumberTextBox.Text.Trim(), out result) && result > 0 && result <= 65535)
        {
            return true;
        }
        if (this.MessageBoxService != null)
        {
            // The WinForms enum values are cast to the framework's own enums by their numeric
            // values.
            this.MessageBoxService.Show(TextsIde.ThePortNumberMustBeAPositiveInteger, TextsIde.PortNumberError, (PeldevioMessageBoxButtons)MessageBoxButtons.OK, (PeldevioMessageBoxIcon)MessageBoxIcon.Error, (PeldevioMessageBoxDefaultButton)MessageBoxDefaultButton.Button1, (PeldevioDialogResult)DialogResult.OK);
        }
        return false;
    }

    private IMessageBoxServiceIde MessageBoxService => ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
}
