/*
 * Hosts a platform-created date/time roller and republishes its value as a bindable Value property
 * with change notification. CreateHostedControl asks the platform factory service for an
 * IDateTimeRoller, subscribes to its ValueChanged event and returns it as the hosted control;
 * later reads go through HostedControl. A change on the roller flows into Value, which wraps it in
 * a VariantValue, writes it back to the roller and raises PropertyChanged through the helper.
 * Dispose detaches the handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Controls.RollerPanel;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.DateTimeRoller
{
  [ScriptAdapter(typeof(DateTimeRollerCFAdapter))]
  public class DateTimeRollerHostCF : RollerPanelHostBaseCF, INotifyPropertyChanged
  {
    private VariantValue value;
    private readonly NotifyPropertyChangedHelperCF notifyPropertyChangedHelper;
    private DateTimeRollerFormat format;
    private IDateTimeRoller dateTimeRoller;

    public DateTimeRollerHostCF()
    {
      // The helper is created before Format is assigned; that assignment writes to the hosted
      // roller, so HostedControl must already be available when this line runs.
      notifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
      this.Format = DateTimeRollerFormat.DateTime;
    }

    protected override Control CreateHostedControl()
    {
      // Kept in a field, and Dispose uses that field to unsubscribe.
      dateTimeRoller = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IDateTimeRoller>();
      dateTimeRoller.ValueChanged += OnDateTimeRollerValueChanged;
      // The as cast gives null if the object from the factory is not a Control.
      return dateTimeRoller as Control;
    }

    /// <summary>
    /// Reads HostedControl rather than the field, and the cast throws if the hosted control does
    /// not implement IDateTimeRoller.
    /// </summary>
    private IDateTimeRoller DateTimeRoller
    {
      get { return (IDateTimeRoller)HostedControl; }
    }

    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
    public override Color Foreground
    {
      get { return base.Foreground; }
      set { base.Foreground = value; }
    }

    public DateTimeRollerFormat Format
    {
      get
      {
        return format;
      }
      set
      {
        // An undefined value, such as an integer cast to the enum that matches no member, falls
        // back to DateTime before the switch, so format always holds a defined member.
        bool isDefined = Enum.IsDefined(typeof(DateTimeRollerFormat), value);
        if (!isDefined)
        {
          value = DateTimeRollerFormat.DateTime;
        }

        // Each case sets the roller to Custom format and then assigns it a pattern string.
        switch (value)
        {
          case DateTimeRollerFormat.Date:
            this.DateTimeRoller.Format = DateTimePickerFormat.Custom;
            DateTimeRoller.CustomFormat = "HH:mm";
            break;
          case DateTimeRollerFormat.Time:
            this.DateTimeRoller.Format = DateTimePickerFormat.Custom;
            DateTimeRoller.CustomFormat = "yyyy MMMM dd";
            break;
          case DateTimeRollerFormat.DateTime:
            this.DateTimeRoller.Format = DateTimePickerFormat.Custom;
            DateTimeRoller.CustomFormat = "MM/dd/yyyy HH:mm:ss";
            break;
        }
        format = value;
      }
    }

    private void OnDateTimeRollerValueChanged(object sender, EventArgs e)
    {
      // Passes the roller's DateTime through the Value setter, so it is wrapped, compared and
      // announced like any other assignment.
      this.Value = DateTimeRoller.Value;
    }

    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    public object Value
    {
      // Returns the stored VariantValue boxed as object, not a DateTime.
      get { return value; }
      set
      {
        // Any object is wrapped in a VariantValue, and the roller receives that wrapper's DateTime
        // conversion.
        VariantValue newValue = new VariantValue(value);

        // If the comparison finds the values equal, nothing is written or announced; this also
        // stops the round trip if writing the roller's Value raises ValueChanged again.
        if (this.value == newValue)
        {
          return;
        }

        this.value = newValue;

        DateTimeRoller.Value = this.value.DateTime;
        notifyPropertyChangedHelper.FirePropertyChanged("Value");
      }
    }

    public Color DefaultValueColor
    {
      get { return DateTimeRoller.DefaultValueColor; }
      set { DateTimeRoller.DefaultValueColor = value; }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The field stays null if CreateHostedControl never ran.
        if (dateTimeRoller != null)
        {
          dateTimeRoller.ValueChanged -= OnDateTimeRollerValueChanged;
        }
      }
      base.Dispose(disposing);
    }

    #region INotifyPropertyChanged Members

    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
      // Subscribers attach to the helper, which raises the event on behalf of this object.
      add { notifyPropertyChangedHelper.PropertyChanged += value; }
      remove { notifyPropertyChangedHelper.PropertyChanged -= value; }
    }

    #endregion
  }
}
