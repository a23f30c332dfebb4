/*
 * Shows a settings dialog for alarm distribution, with buttons that open the address book,
 * routing, print, e-mail and SMS configuration and check boxes that switch the Mail, Print and
 * SMTP distributors on or off. The alarm distributor server and address book are looked up by
 * reference name through a lazily resolved global reference service, and output devices come from
 * the device manager service. Each check box reflects the server's route manager state when the
 * dialog opens, and its CheckStateChanged handler writes every later change straight back through
 * EnableDistributor. If the additional distributor feature is not activated, some of the controls
 * are hidden.
 */
using System;
using System.Windows.Forms;
using Core.Api.Feature;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.AlarmDistributor
{
  public class ModifySettingsWindow : FormBase
  {
    /// <summary>
    /// Resolved lazily, so no lookup happens until a property or button handler first reads Value.
    /// </summary>
    private readonly ILazy<IGlobalReferenceService> globalReferenceService;
    private System.ComponentModel.IContainer components;
    private Button buttonAddress;
    private Button buttonRouting;
    private CheckBox checkBoxSMTP;
    private CheckBox checkBoxMail;
    private CheckBox checkBoxPrint;
    private Button buttonClose;
    private Button buttonEmail;
    private Button buttonPrint;
    private Button buttonSMS;

    public ModifySettingsWindow()
      : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(), ServiceContainerCF.GetService<IFeatureSecurityService>())
    {
    }

    /// <summary>
    /// InitializeComponent has to run before UpdateDistributorCheckBoxes, because the latter writes
    /// into the check boxes it creates.
    /// </summary>
    public ModifySettingsWindow(ILazy<IGlobalReferenceService> globalReferenceService, IFeatureSecurityService featureSecurityService)
    {
      global::Core.Utilities.Assertion.Assert.IsNotNull(globalReferenceService, "globalReferenceService");
      this.globalReferenceService = globalReferenceService;
      this.InitializeComponent();
      this.ApplyResourcesOnForm();
      this.CenterOnScreen();
      // The CheckStateChanged handlers are already attached at this point. Any box whose state
      // differs from the designer default (checked) therefore fires its handler and sends the
      // value it just read back to the route manager.
      this.UpdateDistributorCheckBoxes();
      if (!featureSecurityService.IsActivated<AlarmDistributorAdditionalFeature>())
        this.HideAdditionalFeatureControls();
    }

    /// <summary>
    /// Hiding only affects visibility. The Mail and SMTP distributors keep whatever enabled state
    /// the route manager reported.
    /// </summary>
    private void HideAdditionalFeatureControls()
    {
      this.buttonSMS.Visible = false;
      this.checkBoxMail.Visible = false;
      this.buttonPrint.Visible = false;
      this.checkBoxSMTP.Visible = false;
    }

    /// <summary>
    /// Every read performs a fresh reference lookup and may return null. A null check followed by a
    /// use therefore costs two separate lookups.
    /// </summary>
    private IAlarmDistributorServer AlarmDistributorServer
    {
      get
      {
        return this.globalReferenceService.Value.GetObject<IAlarmDistributorServer>(ApplicationConstantsCF.AlarmDistributorReferenceName);
      }
    }

    private IDeviceManagerServiceCF DeviceManagerService
    {
      get
      {
        return ServiceContainerCF.GetServiceSafe<IDeviceManagerServiceCF>();
      }
    }

    private void UpdateDistributorCheckBoxes()
    {
      // Skipped in the designer and when no server is registered, so the boxes keep their designer
      // default of checked.
      if (!PeldevioDesignerProperties.IsInDesignMode && this.AlarmDistributorServer != null)
      {
        this.checkBoxMail.Checked = this.AlarmDistributorServer.RouteManager.IsDistributorEnabled(DistributorType.Mail);
        this.checkBoxPrint.Checked = this.AlarmDistributorServer.RouteManager.IsDistributorEnabled(DistributorType.Print);
        this.checkBoxSMTP.Checked = this.AlarmDistributorServer.RouteManager.IsDistributorEnabled(DistributorType.SMTP);
      }
    }

    /// <summary>
    /// When no server is available, the change is silently dropped and only the check box itself
    /// changes.
    /// </summary>
    private void EnableDistributor(DistributorType distributorType, bool value)
    {
      if (this.AlarmDistributorServer == null)
        return;
      this.AlarmDistributorServer.RouteManager.EnableDistributor(distributorType, value);
    }

    /// <summary>
    /// Shows a message built from the device name, the delimiter and the translated missing-device
    /// text, such as the translated "Email" followed by the delimiter and the missing text. It
    /// returns false so the caller can stop.
    /// </summary>
    private bool IsOutputDeviceAvailable<T>(string sDevice) where T : class
    {
      if (this.DeviceManagerService.GetOutputDevice<T>() == null)
      {
        MessageBox.Show(sDevice + TextsCF.TextDelimiter + MultiLanguageCFExtension.GetTranslation(TextsCF.MissingDevice));
        return false;
      }
      return true;
    }

    private void OnButtonAddressClick(object sender, EventArgs e)
    {
      IAddressBook objIAddressBook = this.globalReferenceService.Value.GetObject<IAddressBook>(ApplicationConstantsCF.AddressBookReferenceName);
      if (objIAddressBook == null)
      {
        MessageBox.Show(MultiLanguageCFExtension.GetTranslation(TextsCF.AddressBookMissing));
      }
      else
        objIAddressBook.ShowAddressBookConfiguration();
    }

    private void OnButtonRoutingClick(object sender, EventArgs e)
    {
      if (this.AlarmDistributorServer == null)
      {
        MessageBox.Show(MultiLanguageCFExtension.GetTranslation(TextsCF.AlarmDistributorServerMissing));
      }
      else
        this.AlarmDistributorServer.ShowModifyRoutes();
    }

    private void OnButtonEmailClick(object sender, EventArgs e)
    {
      if (!this.IsOutputDeviceAvailable<IEmailDevice>(MultiLanguageCFExtension.GetTranslation(TextsCF.Email)))
        return;
      // Fetches the device a second time after the availability check rather than reusing the
      // first result.
      this.DeviceManagerService.GetOutputDevice<IEmailDevice>().ShowEmailConfiguration();
    }

    private void OnButtonPrintClick(object sender, EventArgs e)
    {
      if (this.AlarmDistributorServer == null)
      {
        MessageBox.Show(MultiLanguageCFExtension.GetTranslation(TextsCF.AlarmDistributorServerMissing));
      }
      else
        this.AlarmDistributorServer.ShowPrintSettings();
    }

    private void OnButtonSMSClick(object sender, EventArgs e)
    {
      if (!this.IsOutputDeviceAvailable<ISMSDevice>(MultiLanguageCFExtension.GetTranslation(TextsCF.SMS)))
        return;
      this.DeviceManagerService.GetOutputDevice<ISMSDevice>().LegacyShowSMSConfiguration();
    }

    private void OnCheckBoxPrintCheckStateChanged(object sender, EventArgs e)
    {
      this.EnableDistributor(DistributorType.Print, this.checkBoxPrint.Checked);
    }

    private void OnCheckBoxMailCheckStateChanged(object sender, EventArgs e)
    {
      this.EnableDistributor(DistributorType.Mail, this.checkBoxMail.Checked);
    }

    private void OnCheckBoxSMTPCheckStateChanged(object sender, EventArgs e)
    {
      this.EnableDistributor(DistributorType.SMTP, this.checkBoxSMTP.Checked);
    }

    private void OnButtonCloseClick(object sender, EventArgs e)
    {
      this.Close();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Each check box starts checked and has its handler attached in this method, which is what
    /// makes the later synchronization in the constructor fire events.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof (ModifySettingsWindow));
      this.buttonAddress = new Button();
      this.buttonRouting = new Button();
      this.checkBoxSMTP = new CheckBox();
      this.checkBoxMail = new CheckBox();
      this.checkBoxPrint = new CheckBox();
      this.buttonClose = new Button();
      this.buttonEmail = new Button();
      this.buttonPrint = new Button();
      this.buttonSMS = new Button();
      this.SuspendLayout();
      componentResourceManager.ApplyResources(this.buttonAddress, "buttonAddress");
      this.buttonAddress.Name = "buttonAddress";
      this.buttonAddress.Click += new EventHandler(this.OnButtonAddressClick);
      componentResourceManager.ApplyResources(this.buttonRouting, "buttonRouting");
      this.buttonRouting.Name = "buttonRouting";
      this.buttonRouting.Click += new EventHandler(this.OnButtonRoutingClick);
      this.checkBoxSMTP.Checked = true;
      this.checkBoxSMTP.CheckState = CheckState.Checked;
      componentResourceManager.ApplyResources(this.checkBoxSMTP, "checkBoxSMTP");
      this.checkBoxSMTP.Name = "checkBoxSMTP";
      this.checkBoxSMTP.CheckStateChanged += new EventHandler(this.OnCheckBoxSMTPCheckStateChanged);
      this.checkBoxMail.Checked = true;
      this.checkBoxMail.CheckState = CheckState.Checked;
      componentResourceManager.ApplyResources(this.checkBoxMail, "checkBoxMail");
      this.checkBoxMail.Name = "checkBoxMail";
      this.checkBoxMail.CheckStateChanged += new EventHandler(this.OnCheckBoxMailCheckStateChanged);
      this.checkBoxPrint.Checked = true;
      this.checkBoxPrint.CheckState = CheckState.Checked;
      componentResourceManager.ApplyResources(this.checkBoxPrint, "checkBoxPrint");
      this.checkBoxPrint.Name = "checkBoxPrint";
      this.checkBoxPrint.CheckStateChanged += new EventHandler(this.OnCheckBoxPrintCheckStateChanged);
      componentResourceManager.ApplyResources(this.buttonClose, "buttonClose");
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.Click += new EventHandler(this.OnButtonCloseClick);
      componentResourceManager.ApplyResources(this.buttonEmail, "buttonEmail");
      this.buttonEmail.Name = "buttonEmail";
      this.buttonEmail.Click += new EventHandler(this.OnButtonEmailClick);
      componentResourceManager.ApplyResources(this.buttonPrint, "buttonPrint");
      this.buttonPrint.Name = "buttonPrint";
      this.buttonPrint.Click += new EventHandler(this.OnButtonPrintClick);
      componentResourceManager.ApplyResources(this.buttonSMS, "buttonSMS");
      this.buttonSMS.Name = "buttonSMS";
      this.buttonSMS.Click += new EventHandler(this.OnButtonSMSClick);
      this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      componentResourceManager.ApplyResources(this, "revisionCheckXIMU");
      this.Controls.Add(this.buttonEmail);
      this.Controls.Add(this.checkBoxPrint);
      this.Controls.Add(this.buttonPrint);
      this.Controls.Add(this.checkBoxMail);
      this.Controls.Add(this.buttonSMS);
      this.Controls.Add(this.checkBoxSMTP);
      this.Controls.Add(this.buttonClose);
      this.Controls.Add(this.buttonAddress);
      this.Controls.Add(this.buttonRouting);
      this.Name = "AlarmDistributorSettingsForm";
      this.ResumeLayout(false);
    }
  }
}
