/*
 * Extends the data-logger action editor with a checkbox stacked beneath the inherited combo box,
 * tied to the action's first parameter. When an action is assigned, a Boolean parameter defaulting
 * to false is added if the parameter list is empty, and the checkbox is then loaded from it.
 * Clicking the checkbox writes its state back to that same parameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.Data;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors;

/// <summary>
/// Implements <see cref="DataLoggerActionEditor"/> for disableing notifications..
/// </summary>
public class ClearDataLoggerActionEditor
  : DataLoggerActionEditor
{
  private CheckBox _notificationDisableCheckbox;
  /// <summary>
  /// Vertical panel returned as this editor's Control, holding the inherited combo box with the
  /// checkbox below it.
  /// </summary>
  private StackPanel _container;

  public ClearDataLoggerActionEditor()
  {
    CreateControls();
  }

  protected override IAction Action
  {
    get => base.Action;
    set
    {
      // The base setter runs first, so UpdateControls reads parameters from the newly assigned
      // action.
      base.Action = value;
      UpdateControls();
    }
  }
  
  public override Object Control
  {
    get { return _container; }
  }

  protected override Int32 Height
  {
    // The fixed height works out to 35 + 7 + 54 - 13 - 16 = 67.
    get { return 35 + 7 + 54 - 13 - 16; }
  }

  private void CreateControls()
  {
    _notificationDisableCheckbox = new CheckBox();
    _container = new StackPanel();

    // base.Control is the inherited combo box, because this class overrides Control to return the
    // container instead.
    _container.Children.Add((ImageTextComboBox)base.Control);
    _container.Children.Add(_notificationDisableCheckbox);

    _container.Orientation = Orientation.Vertical;

    _notificationDisableCheckbox.Content = TextsIde.DataLogger_ClearNotification;
    _notificationDisableCheckbox.Click += NotificationDisableCheckedHandler;
    _notificationDisableCheckbox.HorizontalAlignment = HorizontalAlignment.Left;
  }

  private void NotificationDisableCheckedHandler(Object sender, RoutedEventArgs e)
  {
    var cb = (CheckBox)sender;

    // This writes to index 0, which exists once an action has been assigned, because
    // CreateActionParameters adds it.
    Action.ActionMethodInfo.ActionParameterInfo[0].Value = cb.IsChecked;
  }

  private void UpdateControls()
  {
    CreateActionParameters();
    UpdateCheckBoxValue();
  }

  private void CreateActionParameters()
  {
    // A parameter is added only to an empty list, so an existing first parameter and its stored
    // value are kept.
    if (Action.ActionMethodInfo.ActionParameterInfo.Count == 0)
    {
      var par = new ActionParameterInfo();

      par.ParameterType = typeof(Boolean);
      par.ParameterName = @"enable_notify";
      par.Value = false;

      Action.ActionMethodInfo.ActionParameterInfo.Add(par);
    }
  }

  private void UpdateCheckBoxValue()
  {
    // The as-cast turns a null or non-Boolean value into null, which the branch below resets to
    // false.
    var chk = Action.ActionMethodInfo.ActionParameterInfo[0].Value as Boolean?;

    if (chk == null)
    {
      Action.ActionMethodInfo.ActionParameterInfo[0].Value = false;
      _notificationDisableCheckbox.IsChecked = false;
      return;
    }

    _notificationDisableCheckbox.IsChecked = chk;
  }

  protected override void Dispose()
  {
    base.Dispose();
  }
}
