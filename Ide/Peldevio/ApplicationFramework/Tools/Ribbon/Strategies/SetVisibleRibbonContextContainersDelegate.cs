using System.Collections.Generic;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Ribbon.Strategies
{
    /// <summary>
    /// Delegate for assigning ribbon context container visibility.
    /// </summary>
    /// <param name="ribbonContextContainers">List of ribbon context container ids to be set visible.</param>
    public delegate void SetVisibleRibbonContextContainersDelegate(List<IRibbonContextContainer> ribbonContextContainers);
}
