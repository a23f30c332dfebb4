namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors;

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

public class DataItemActionEditorConnectedTagUserControl : UserControl, IComponentConnector
{
  private bool _contentLoaded;

  public DataItemActionEditorConnectedTagUserControl()
  {
    this.InitializeComponent();
  }

  [DebuggerNonUserCode]
  [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
  public void InitializeComponent()
  {
    if (_contentLoaded)
    {
      return;
    }

    _contentLoaded = true;
    Uri resourceLocater = new Uri("/Ide;component/peldevio/applicationframework/tools/action/actioneditors/dataitemactioneditorconnectedtagusercontrol.xaml", UriKind.Relative);

    Application.LoadComponent(this, resourceLocater);
  }

  [DebuggerNonUserCode]
  [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Never)]
  void IComponentConnector.Connect(
    int connectionId,
    object target)
  {
    _contentLoaded = true;
  }
}
