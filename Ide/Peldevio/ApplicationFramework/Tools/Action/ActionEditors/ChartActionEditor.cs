/*
 * Points the object-collection action editor at ChartHost controls, and supplies the prompt text
 * shown while no chart is selected.
 */
using System;
using Peldevio.ApplicationFramework.Controls.Chart;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors;

public class ChartActionEditor
  : ObjectCollectionActionEditor
{
  public ChartActionEditor()
  {
  }

  protected override Type ObjectType
  {
    get
    {
      return typeof(ChartHost);
    }
  }

  protected override string UnSelectedText
  {
    get
    {
      return TextsIde.SelectChartText;
    }
  }
}
