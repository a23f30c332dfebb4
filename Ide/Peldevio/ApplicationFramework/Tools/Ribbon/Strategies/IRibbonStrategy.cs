/*
 * Contract for a ribbon strategy that takes the selected objects and the primary selection and
 * returns the ribbon context containers to use.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Ribbon.Strategies
{
    /// <summary>
    /// Interface for ribbon strategy.
    /// </summary>
    public interface IRibbonStrategy
    {
        IList<IRibbonContextContainer> Update(ICollection selectedObjects, object primarySelection);
    }
}
