/*
 * Adapts the third-party UIDateTimePickerControl to the IDateTimePicker interface family through
 * explicit interface members, nearly all of which forward straight to a base property with a
 * matching meaning. Appearance settings go to the control itself, while roller settings reach the
 * drop-down roller panel: friction through DropDownRoller, and sensitivity and loop scrolling by
 * walking DropDownRoller.Rollers. Sensitivity and loop scrolling are also cached in fields, and
 * their getters report those cached values. The attributes pair the class with IDateTimePicker on
 * WindowsCE for every CPU architecture.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Peldevio.ApplicationFramework.Controls.RollerPanel;
using Resco.Drawing;
using Resco.UIElements;
using Resco.UIElements.Controls;

namespace Peldevio.ApplicationFramework.Controls.DateTimePicker
{
  [PlatformFactory(typeof(DateTimePickerControlCF), typeof(IDateTimePicker), null, 0)]
  [PlatformFactoryUsage(TargetPlatform.WindowsCE, CpuArchitecture.All)]
  public class DateTimePickerControlCF
    : UIDateTimePickerControl, Peldevio.ApplicationFramework.Controls.DateTimePicker.IDateTimePicker
  {
    /// <summary>
    /// Cached sensitivity returned by the property getter; 5 is only what this object reports until
    /// the setter runs, because nothing shown copies it to the rollers at construction.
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
      // Converts between the base BackgroundGradient and the BrushCF used by the interface through
      // the extension methods; the setter fills a new GradientColor via the out parameter and
      // assigns it whole.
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
      // Routes through the protected virtual property below, so a subclass override also governs
      // this interface member.
      get { return TouchScrollSensitivity; }
      set { TouchScrollSensitivity = value; }
    }

    #endregion

    int IDateTimePicker.DropDownButtonWidth
    {
      get { return DropDownButtonWidth; }
      set { DropDownButtonWidth = value; }
    }

    Color IDateTimePicker.DropDownBackColor
    {
      get { return DropDownBackColor; }
      set { DropDownBackColor = value; }
    }

    /// <summary>
    /// Shares DropDownButtonWidth with the DropDownButtonWidth member above, so setting either one
    /// changes both.
    /// </summary>
    int IDateTimePicker.ArrowBoxWidth
    {
      get { return DropDownButtonWidth; }
      set { DropDownButtonWidth = value; }
    }

    #region IRollerPanelBase Members

    Color IRollerPanelBase.TitleBackground
    {
      get { return TitleBackColor; }
      set { TitleBackColor = value; }
    }

    Color IRollerPanelBase.TitleForeground
    {
      get { return TitleForeColor; }
      set { TitleForeColor = value; }
    }

    bool IRollerPanelBase.IsTitleVisible
    {
      get { return ShowRollerTitles; }
      set { ShowRollerTitles = value; }
    }

    int IRollerPanelBase.TouchScrollFriction
    {
      // Friction is read from and written to the drop-down roller panel itself and is not cached
      // here.
      get { return DropDownRoller.TouchScrollFriction; }
      set { DropDownRoller.TouchScrollFriction = value; }
    }

    Color IRollerPanelBase.SelectedForeground
    {
      get { return SelectedForeColor; }
      set { SelectedForeColor = value; }
    }

    /// <summary>
    /// Backing value for the getter; once the setter runs, each roller keeps its own copy.
    /// </summary>
    private bool isLoopScrollEnabled = false;

    bool IRollerPanelBase.IsLoopScrollEnabled
    {
      get { return isLoopScrollEnabled; }
      set
      {
        isLoopScrollEnabled = value;
        // Only rollers present in DropDownRoller.Rollers at the moment of the set are updated;
        // rollers created later do not get this flag from here.
        foreach (UIRoller uiRoller in DropDownRoller.Rollers)
        {
          uiRoller.EnableLoopScroll = value;
        }
      }
    }

    Font IRollerPanelBase.TitleFont
    {
      get { return TitleFont; }
      set { TitleFont = value; }
    }

    /// <summary>
    /// The getter reports the cached field rather than what the rollers hold, so the two can differ
    /// if a roller is changed directly or added after the last set.
    /// </summary>
    protected virtual int TouchScrollSensitivity
    {
      get { return touchScrollSensitivity; }
      set
      {
        touchScrollSensitivity = value;
        foreach (UIRoller uiRoller in DropDownRoller.Rollers)
        {
          uiRoller.TouchScrollSensitivity = value;
        }
      }
    }

    #endregion

    #region IDateTimePickerPanel Implementation

    /// <summary>
    /// The IDateTimeRoller members are written with full qualification, and explicit
    /// implementations compile only because IDateTimePicker inherits IDateTimeRoller; handlers
    /// attach straight to the base ValueChanged event.
    /// </summary>
    event EventHandler Peldevio.ApplicationFramework.Controls.DateTimeRoller.IDateTimeRoller.ValueChanged
    {
      add { ValueChanged += value; }
      remove { ValueChanged -= value; }
    }

    DateTime Peldevio.ApplicationFramework.Controls.DateTimeRoller.IDateTimeRoller.Value
    {
      get { return Value; }
      set { Value = value; }
    }

    DateTimePickerFormat Peldevio.ApplicationFramework.Controls.DateTimeRoller.IDateTimeRoller.Format
    {
      get { return Format; }
      set { Format = value; }
    }

    string Peldevio.ApplicationFramework.Controls.DateTimeRoller.IDateTimeRoller.CustomFormat
    {
      get { return CustomFormat; }
      set { CustomFormat = value; }
    }

    Color Peldevio.ApplicationFramework.Controls.DateTimeRoller.IDateTimeRoller.DefaultValueColor
    {
      // The interface's default-value color maps onto the base RollerDefaultValueColor, not onto a
      // property of the same name.
      get { return RollerDefaultValueColor; }
      set { RollerDefaultValueColor = value; }
    }

    #endregion
  }
}
