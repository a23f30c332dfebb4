/*
 * Points the object-collection action editor at AlarmViewerFX controls, and supplies the prompt
 * text shown while no alarm viewer is selected.
 */
using System;
using Peldevio.ApplicationFramework.Controls.Alarm;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors;

public class AlarmViewerActionEditor
  : ObjectCollectionActionEditor
{
  protected override Type ObjectType
  {
    get
    {
      return typeof(AlarmViewerFX);
    }
  }

  protected override string UnSelectedText
  {
    get
    {
      return TextsIde.AlarmViewerSelect;
    }
  }
}
