using System.Collections.Generic;
using System.Windows.Controls;
using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors;

public class SystemSettingsActionEditor : ActionEditor
{
  private readonly ImageTextComboBox _imageTextComboBox;

  public SystemSettingsActionEditor()
  {
    _imageTextComboBox = new ImageTextComboBox();
    _imageTextComboBox.UnselectedText = TextsIde.SelectCategory;
    _imageTextComboBox.SelectionChanged += SelectedCategoryChanged;
    _imageTextComboBox.ItemStyle = ItemStyles.ImageAndText;
    FillImageTextBoxWithElements();
  }

  public override object Control
  {
    get { return _imageTextComboBox; }
  }

  protected override IAction Action
  {
    get => base.Action;
    set
    {
      base.Action = value;

      if (Action.ActionMethodInfo.ActionParameterInfo.Count == 0)
      {
        return;
      }

      // A non-string value becomes null here, and the matching loop then compares keys against
      // null.
      UpdateImageTextBox(Action.ActionMethodInfo.ActionParameterInfo[0].Value as string);
    }
  }

  private void SelectedCategoryChanged(
    object sender,
    SelectionChangedEventArgs e)
  {
    // SelectedValue is null when the index is -1, so clearing the selection leaves the stored
    // parameter unchanged.
    var systemSettings = _imageTextComboBox.SelectedValue as ImageTextStructureEnumInfo;

    if (systemSettings is null)
    {
      return;
    }

    // The editor never creates the parameter, so an action with an empty list cannot be edited
    // here.
    if (Action.ActionMethodInfo.ActionParameterInfo.Count == 0)
    {
      return;
    }

    var actionParameter = Action.ActionMethodInfo.ActionParameterInfo[0];

    // A stored value whose string form already equals the key is not rewritten, for example when
    // UpdateImageTextBox selects the matching entry.
    if (actionParameter.Value?.ToString() == systemSettings.Key)
    {
      return;
    }

    actionParameter.Value = systemSettings.Key;
    // The type is set to string together with the value, because the key is stored as a string.
    actionParameter.ParameterType = typeof(string);
  }

  private void UpdateImageTextBox(string controlKeyText)
  {
    // The index is counted by hand so that it matches the item's position in Items, which is then
    // used for SelectedIndex.
    var index = 0;

    // The cast assumes every item is an ImageTextStructureEnumInfo, which holds for the list set
    // in FillImageTextBoxWithElements.
    foreach (ImageTextStructureEnumInfo systemSettingsProperty in _imageTextComboBox.Items)
    {
      if (systemSettingsProperty.Key == controlKeyText)
      {
        _imageTextComboBox.SelectedIndex = index;

        return;
      }

      index++;
    }

    // set to unselected text
    _imageTextComboBox.SelectedIndex = -1;
  }

  private void FillImageTextBoxWithElements()
  {
    // The list order sets the indices: display is 0, network is 1 and date/time is 2.
    var itemsSource = new List<ImageTextStructureEnumInfo>()
    {
      new(TextsIde.SystemSettingsDisplay,
        ExpressionCodePropertyValues.SystemSettingsDisplayExpressionCode),
      new(TextsIde.SystemSettingsNetwork,
        ExpressionCodePropertyValues.SystemSettingsNetworkExpressionCode),
      new(TextsIde.SystemSettingsDateTime,
        ExpressionCodePropertyValues.SystemSettingsDateTimeExpressionCode)
    };

    _imageTextComboBox.ItemsSource = itemsSource;
  }
}
