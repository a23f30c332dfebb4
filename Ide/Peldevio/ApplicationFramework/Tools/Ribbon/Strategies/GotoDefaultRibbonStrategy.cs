/*
 * Makes the ribbon follow a selection: it shows the context containers that fit all selected
 * objects, then switches to the default tab of the primary selection.
 */
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Ribbon.Strategies
{
  public class GotoDefaultRibbonStrategy : RibbonStrategy
  {
    /// <summary>
    /// Constructor for GotoDefaultRibbonStrategy
    /// </summary>
    /// <param name="ribbonContextManager"></param>
    public GotoDefaultRibbonStrategy(IRibbonContextManager ribbonContextManager)
      : base(ribbonContextManager)
    {
    }

    /// <summary>
    /// change the state of the ribbon
    /// </summary>
    /// <param name="selectedObjects"></param>
    /// <param name="primarySelection"></param>
    protected override IList<IRibbonContextContainer> Update(ICollection selectedObjects, object primarySelection)
    {
      List<IRibbonContextContainer> contextContainers = RibbonContextManager.SetVisibleContextContainersForSelection(selectedObjects);
      
      // Without a primary selection, an empty context name is passed to SelectRibbonTab.
      string defaultContext = string.Empty;      
      if (primarySelection != null)
        defaultContext = RibbonContextProviderService.GetDefaultRibbonContext(primarySelection);

      RibbonContextManager.SelectRibbonTab(defaultContext);

      // The caller gets the containers made visible for the selection, not the selected tab.
      return contextContainers;
    }

  }
}
