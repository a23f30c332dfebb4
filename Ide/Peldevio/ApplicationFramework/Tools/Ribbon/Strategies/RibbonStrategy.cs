/*
 * Base for ribbon strategies. It keeps the context manager passed to its constructor and gives
 * subclasses access to it and to that manager's provider service. The explicit
 * IRibbonStrategy.Update only forwards to the protected abstract Update, so each subclass decides
 * how a selection changes the ribbon.
 */
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Ribbon.Strategies
{
  public abstract class RibbonStrategy : IRibbonStrategy
  {
    #region Fields

    /// <summary>
    /// Not checked for null; a null manager makes RibbonContextProviderService throw on first use.
    /// </summary>
    protected IRibbonContextManager m_RibbonContextManager;

    #endregion

    #region Construction and Finalization

    /// <summary>
    /// RibbonStrategy
    /// </summary>
    /// <param name="ribbonContextManager"></param>
    protected RibbonStrategy(IRibbonContextManager ribbonContextManager)
    {
      m_RibbonContextManager = ribbonContextManager;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Read from the manager on each access rather than cached, so it always reflects the manager's
    /// current provider service.
    /// </summary>
    protected IRibbonContextProviderService RibbonContextProviderService { get { return m_RibbonContextManager.RibbonContextProviderService; } }

    protected IRibbonContextManager RibbonContextManager { get { return m_RibbonContextManager; } }
    
    #endregion

    #region Methods

    /// <summary>
    /// change the state of the ribbon
    /// </summary>
    /// <param name="selectedObjects"></param>
    /// <param name="primarySelection"></param>
    protected abstract IList<IRibbonContextContainer> Update(ICollection selectedObjects, object primarySelection);
    
    #endregion
    #region IRibbonStrategy

    /// <summary>
    /// calls the update method
    /// </summary>
    /// <param name="selectedObjects"></param>
    /// <param name="primarySelection"></param>
    IList<IRibbonContextContainer> IRibbonStrategy.Update(ICollection selectedObjects, object primarySelection)
    {
      // Callers holding an IRibbonStrategy reach the subclass override through this forward.
      return Update(selectedObjects, primarySelection);
    }
    #endregion
  }
}
