/*
 * Exposes the third-party UIDateTimeRollerControl through IDateTimeRoller and its companion
 * interfaces, using explicit members that forward to base properties. Unlike the picker, the
 * rollers here are this control's own Rollers collection, so friction and sensitivity act on the
 * control directly. Sensitivity and loop scrolling are cached in fields and copied to each current
 * roller when set. The interface's ValueChanged event is backed by the base SelectionChanged
 * event. The attributes pair the class with IDateTimeRoller on WindowsCE, and that is the
 * interface the host requests from the platform factory service.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Resco.Drawing;
using Resco.UIElements;
using Resco.UIElements.Controls;

namespace Peldevio.ApplicationFramework.Controls.DateTimeRoller
{
  [PlatformFactory(typeof(DateTimeRollerControlCF), typeof(IDateTimeRoller), null, 0)]
  [PlatformFactoryUsage(TargetPlatform.WindowsCE, CpuArchitecture.All)]
  public class DateTimeRollerControlCF
    : UIDateTimeRollerControl, IDateTimeRoller
  {
    /// <summary>
    /// Starts at 5, but reaches the rollers only when the property setter runs.
    /// </summary>
    private int touchScrollSensitivity = 5;

    #region IThirdPartyControl Implementation

    Font IThirdPartyControl.Font
    {
      get { return Font; }
      set { Font = value; }
    }

    #endregion

    #region IRescoControl Members

    BrushCF IRescoControl.Background
    {
      // Converts between BackgroundGradient and BrushCF through the extension conversions in both
      // directions.
      get { return BackgroundGradient.ToBrushCF(); }
      set
      {
        GradientColor gradientColor;
        value.ToGradientColor(out gradientColor);
        BackgroundGradient = gradientColor;
      }
    }

    Color IRescoControl.BorderColor
    {
      get { return BorderColor; }
      set { BorderColor = value; }
    }

    Color IRescoControl.Foreground
    {
      get { return ForeColor; }
      set { ForeColor = value; }
    }

    int IRescoControl.BorderThickness
    {
      get { return BorderThickness; }
      set { BorderThickness = value; }
    }

    int IRescoControl.TouchScrollSensitivity
    {
      // Goes through the protected virtual property, so subclass overrides apply here too.
      get { return TouchScrollSensitivity; }
      set { TouchScrollSensitivity = value; }
    }

    #endregion

    #region IRollerPanelBase Implementation

    Color RollerPanel.IRollerPanelBase.TitleBackground
    {
      get { return TitleBackColor; }
      set { TitleBackColor = value; }
    }

    Color RollerPanel.IRollerPanelBase.TitleForeground
    {
      get { return TitleForeColor; }
      set { TitleForeColor = value; }
    }

    bool RollerPanel.IRollerPanelBase.IsTitleVisible
    {
      get { return ShowRollerTitles; }
      set { ShowRollerTitles = value; }
    }

    int RollerPanel.IRollerPanelBase.TouchScrollFriction
    {
      get { return TouchScrollFriction; }
      set { TouchScrollFriction = value; }
    }

    Color RollerPanel.IRollerPanelBase.SelectedForeground
    {
      get { return SelectedForeColor; }
      set { SelectedForeColor = value; }
    }

    /// <summary>
    /// Setting stores the value and copies it to every roller currently in Rollers; the getter
    /// returns the stored field, not the rollers' own values.
    /// </summary>
    protected virtual int TouchScrollSensitivity
    {
      get { return touchScrollSensitivity; }
      set
      {
        touchScrollSensitivity = value;
        foreach (UIRoller uiRoller in Rollers)
        {
          uiRoller.TouchScrollSensitivity = value;
        }
      }
    }

    private bool isLoopScrollEnabled = false;

    bool RollerPanel.IRollerPanelBase.IsLoopScrollEnabled
    {
      get { return isLoopScrollEnabled; }
      set
      {
        isLoopScrollEnabled = value;
        // Rollers added after this setter runs keep whatever loop setting they already had.
        foreach (UIRoller uiRoller in Rollers)
        {
          uiRoller.EnableLoopScroll = value;
        }
      }
    }

    Font RollerPanel.IRollerPanelBase.TitleFont
    {
      get { return TitleFont; }
      set { TitleFont = value; }
    }

    #endregion

    #region IDateTimeRollerPanel Implementation

    /// <summary>
    /// Handlers are attached to the base SelectionChanged event, so they run whenever the base
    /// control raises that event.
    /// </summary>
    event EventHandler IDateTimeRoller.ValueChanged
    {
      add { SelectionChanged += value; }
      remove { SelectionChanged -= value; }
    }

    DateTime IDateTimeRoller.Value
    {
      get { return Value; }
      set { Value = value; }
    }

    DateTimePickerFormat IDateTimeRoller.Format
    {
      get { return Format; }
      set { Format = value; }
    }

    string IDateTimeRoller.CustomFormat
    {
      get { return CustomFormat; }
      set { CustomFormat = value; }
    }

    Color IDateTimeRoller.DefaultValueColor
    {
      // Maps to the base DefaultValueColor.
      get { return DefaultValueColor; }
      set { DefaultValueColor = value; }
    }

    #endregion
  }
}
