/*
 * Dialog that lets the user pick the system time zone, the daylight-saving adjustment and, on
 * Windows CE, a region. The constructor fills the controls from IDateTimeEditService after the
 * designer code has created them, and each handler looks the service up again and returns early
 * when none is available. Selection changes only update the daylight-saving checkbox. Nothing is
 * written to the system until OK, which applies daylight saving, then the zone, then the region,
 * and closes with DialogResult.OK.
 */
namespace Peldevio.ApplicationFramework.Tools.DateTimeEdit
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Windows.Forms;
  using Peldevio.ApplicationFramework.Common.MultiLanguage;
  using Peldevio.ApplicationFramework.Common.Utilities;
  using Peldevio.ApplicationFramework.Controls.Runtime;
  using Peldevio.ApplicationFramework.Interfaces;
  using Core.Api.Service;

  public class TimeZoneForm : FormBase
  {
    private IContainer components;

    public TimeZoneForm()
    {
      // This must come first because BuildTimeZoneControl fills controls that are created here.
      this.InitializeComponent();
      this.ApplyResourcesOnForm();
      this.CenterOnScreen();
      this.BuildTimeZoneControl();
    }

    private void BuildTimeZoneControl()
    {
      string name;
      int counter;
      IDateTimeEditService dateTimeEditWrapper = ServiceContainerCF.GetServiceSafe<IDateTimeEditService>();
      if (dateTimeEditWrapper == null)
      {
        return;
      }

      IList<string> timeZones = dateTimeEditWrapper.GetSystemTimeZoneDisplayNames();

      #region build list of time zones
      {
        name = dateTimeEditWrapper.CurrentSystemTimeZoneDisplayName;
        // The checkbox starts from the service's current daylight-saving setting and is shown only
        // if the current zone supports daylight saving.
        this.AdjustForDaylightSaving(name, dateTimeEditWrapper.AdjustForDaylightSaving);

        for (counter = 0; counter < timeZones.Count; counter++)
        {
          this.TimeZoneCB.Items.Add(timeZones[counter]);
        }

        // Setting the selection can raise SelectedValueChanged, but name equals the current system
        // zone, so TimeZoneSelectionChanged leaves the checkbox as set above.
        this.TimeZoneCB.SelectedItem = name;
      }
      #endregion
      #region build list of locals
      // Region choices are offered only when the OS reports Windows CE. Elsewhere both locale
      // controls are hidden, so LocalsCB has no selection and OK skips SetSystemRegion.
      if (Environment.OSVersion.Platform == PlatformID.WinCE)
      {
        this.LocalsCB.DataSource = dateTimeEditWrapper.CultureInfoList;
        this.LocalsCB.DisplayMember = "Name";
        this.LocalsCB.SelectedItem = dateTimeEditWrapper.CurrentCultureInfo;
      }
      else
      {
        this.LocalsCB.Visible = false;
        this.lblLocals.Visible = false;
      }

      #endregion
    }

    private void AdjustForDaylightSaving(string timezoneName, bool adjust)
    {
      IDateTimeEditService dateTimeEditWrapper = ServiceContainerCF.GetServiceSafe<IDateTimeEditService>();
      if (dateTimeEditWrapper == null)
      {
        return;
      }
      var supportedDST = dateTimeEditWrapper.SupportsDaylightSavingTime(timezoneName);
      this.DaylightSavingCB.Checked = adjust;
      this.DaylightSavingCB.Visible = supportedDST;
    }

    private void OnOKClicked(object sender, System.EventArgs e)
    {
      IDateTimeEditService dateTimeEditWrapper = ServiceContainerCF.GetServiceSafe<IDateTimeEditService>();
      if (dateTimeEditWrapper == null)
      {
        return;
      }
      dateTimeEditWrapper.AdjustForDaylightSaving = this.DaylightSavingCB.Checked;

      if (this.TimeZoneCB.SelectedItem != null)
      {
        dateTimeEditWrapper.SetSystemTimeZone(-1, this.TimeZoneCB.SelectedItem.ToString());
      }

      CultureInfoWrapper wrapper = this.LocalsCB.SelectedItem as CultureInfoWrapper;
      if (wrapper != null)
      {
        dateTimeEditWrapper.SetSystemRegion(wrapper.FriendlyName);
      }

      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    private void TimeZoneSelectionChanged(object sender, System.EventArgs e)
    {
      string timeZone = this.TimeZoneCB.SelectedItem.ToString();
      IDateTimeEditService dateTimeEditWrapper = ServiceContainerCF.GetServiceSafe<IDateTimeEditService>();
      if (dateTimeEditWrapper == null)
      {
        return;
      }
      string systemTimeZone = dateTimeEditWrapper.CurrentSystemTimeZoneDisplayName;

      // Update DaylightSaving CheckBox that appears visible / invisible
      if (timeZone != systemTimeZone)
      {
        // Choosing a zone other than the current one resets the checkbox to checked and shows it
        // only if that zone supports daylight saving. Reselecting the current zone leaves the
        // checkbox unchanged.
        this.AdjustForDaylightSaving(timeZone, true);
      }
    }

    /// <summary>
    /// Closes the dialog without applying any change.
    /// </summary>
    private void CancelClicked(object sender, System.EventArgs e)
    {
      this.Close();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.components != null)
        {
          this.components.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeZoneForm));
      this.lblTimeZone = new System.Windows.Forms.Label();
      this.lblLocals = new System.Windows.Forms.Label();
      this.CancelButton = new System.Windows.Forms.Button();
      this.OkButton = new System.Windows.Forms.Button();
      this.TimeZoneCB = new System.Windows.Forms.ComboBox();
      this.LocalsCB = new System.Windows.Forms.ComboBox();
      this.DaylightSavingCB = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // lblTimeZone
      // 
      resources.ApplyResources(this.lblTimeZone, "lblTimeZone");
      this.lblTimeZone.Name = "lblTimeZone";
      // 
      // lblLocals
      // 
      resources.ApplyResources(this.lblLocals, "lblLocals");
      this.lblLocals.Name = "lblLocals";
      // 
      // CancelButton
      // 
      resources.ApplyResources(this.CancelButton, "CancelButton");
      this.CancelButton.Name = "CancelButton";
      this.CancelButton.Click += new System.EventHandler(this.CancelClicked);
      // 
      // OkButton
      // 
      resources.ApplyResources(this.OkButton, "OkButton");
      this.OkButton.Name = "OkButton";
      this.OkButton.Click += new System.EventHandler(this.OnOKClicked);
      // 
      // TimeZoneCB
      // 
      resources.ApplyResources(this.TimeZoneCB, "TimeZoneCB");
      this.TimeZoneCB.Name = "TimeZoneCB";
      this.TimeZoneCB.SelectedValueChanged += new System.EventHandler(this.TimeZoneSelectionChanged);
      // 
      // LocalsCB
      // 
      resources.ApplyResources(this.LocalsCB, "LocalsCB");
      this.LocalsCB.Name = "LocalsCB";
      // 
      // DaylightSavingCB
      // 
      resources.ApplyResources(this.DaylightSavingCB, "DaylightSavingCB");
      this.DaylightSavingCB.Name = "DaylightSavingCB";
      // 
      // TimeZoneForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.LocalsCB);
      this.Controls.Add(this.lblLocals);
      this.Controls.Add(this.DaylightSavingCB);
      this.Controls.Add(this.TimeZoneCB);
      this.Controls.Add(this.lblTimeZone);
      this.Controls.Add(this.CancelButton);
      this.Controls.Add(this.OkButton);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "TimeZoneForm";
      this.ResumeLayout(false);
    }

    private Label lblTimeZone;
    private Label lblLocals;
    private Button CancelButton;
    private Button OkButton;
    private ComboBox TimeZoneCB;
    private ComboBox LocalsCB;
    private CheckBox DaylightSavingCB;
  }
}
