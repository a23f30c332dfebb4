/*
 * Hosts the screen alias designer page and keeps it enabled only while some screen designer
 * project item depends on the current root component's class. Each activation refreshes that state
 * and subscribes to the project tree's child property changes, which repeat the check for every
 * property except NeedBuild. Deactivation, closing and disposal unsubscribe.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Core.Api.Service;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Screen.Alias
{
  public class ScreenAliasEditorHolder : DesignerEditorHolder
  {
    #region Fields (1)

    private IDesignerProjectItem m_projectItem;

    #endregion Fields

    #region Constructors (1)

    public ScreenAliasEditorHolder(IServiceProvider serviceProvider)
      : base(null, serviceProvider, @"ScreenAliasDesignerPageIde", TextsIde.Aliases)
    {
      var serv = serviceProvider.GetService<IDesignerProjectItemService>();
      m_projectItem = serv.Instance;
    }

    #endregion Constructors

    #region Methods (1)
    protected override object CreateEditorControl()
    {
      var control = new ScreenAliasDesignerPageControl();
      var host = this.ServiceProvider.GetService<IPeldevioDesignerHost>();
      // The page is initialized against the designer host's root designer and root component.
      control.InitializeView((IDesignerBase)host.RootDesigner, host.RootComponent);
      return control;
    }

    #endregion Methods

    #region Properties (1)

    private ScreenAliasDesignerPageControl Control
    {
      // The cast holds because CreateEditorControl always creates a
      // ScreenAliasDesignerPageControl.
      get { return (ScreenAliasDesignerPageControl)EditorControl; }
    }

    #endregion Properties

    protected override void Activate(bool reactivation)
    {
      base.Activate(reactivation);
      // Refreshing before subscribing sets the correct state even if no property change follows.
      UpdateUI();

      // Handlers are added on every activation because Deactivate removes them; removing first
      // keeps a single subscription.
      UnregisterEventHandlers();
      RegisterEventHandlers();
    }

    protected override void Deactivate()
    {
      base.Deactivate();
      UnregisterEventHandlers();
    }

    protected override void Close()
    {
      base.Close();
      UnregisterEventHandlers();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        UnregisterEventHandlers();

      base.Dispose(disposing);
    }

    #region Event Handlers

    private void RegisterEventHandlers()
    {
      // The project is looked up again on each call, and nothing is subscribed when it is not an
      // IProjectTreeItem.
      var tree = GetProject();
      if (tree == null)
        return;

      tree.ChildPropertyChanged += OnChildPropertyChanged;
    }

    private void UnregisterEventHandlers()
    {
      var tree = GetProject();
      if (tree == null)
        return;

      tree.ChildPropertyChanged -= OnChildPropertyChanged;
    }

    #endregion Event Handlers

    #region Helpers

    private IProjectTreeItem GetProject()
    {
      return ServiceContainerCF.GetService<IProjectManager>().Project as IProjectTreeItem;
    }

    private void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      var propName = e.PropertyName;
      // A NeedBuild change leaves the enabled state as it is; any other child property name
      // triggers a recheck.
      if (propName == @"NeedBuild")
        return;

      UpdateUI();
    }

    private void UpdateUI()
    {
      Control.Enabled = IsScreenDesignerOpen();
    }

    private bool IsScreenDesignerOpen()
    {
      var projectService = ServiceContainerCF.GetService<IProjectItemFinder>();
      var screenItems = projectService.GetProjectItems<IScreenDesignerProjectItem>();

      var host = this.ServiceProvider.GetService<IPeldevioDesignerHost>();
      // If any screen item's DependentUpon equals the root component class name, the page is
      // enabled; with no screen items, Any returns false and the page is disabled.
      return screenItems.Any(it => it.DependentUpon == host.RootComponentClassName);
    }

    #endregion
  }
}
