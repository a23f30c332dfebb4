using System.Collections;
using System.Collections.Generic;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;
using Microsoft.Windows.Controls.Ribbon;

namespace Peldevio.ApplicationFramework.Tools.Ribbon
{
    /// <summary>
    /// Interface for helper class for making the ribbon use strategy.
    /// </summary>
    public interface IRibbonContextManager
    {
        /// <summary>
        /// Reference to designers ribbon context provider service.
        /// </summary>
        IRibbonContextProviderService RibbonContextProviderService { get; }

        /// <summary>
        /// Sets visibility for ribbons context container collection.
        /// </summary>
        /// <param name="selection">Collection of selected objects.</param>
        List<IRibbonContextContainer> SetVisibleContextContainersForSelection(ICollection selection);

        /// <summary>
        /// Updates content of visible context containers.
        /// </summary>
        /// <param name="ribbonContextContainers">List of ribbon context containers whose content to update.</param>
        void UpdateContent(List<IRibbonContextContainer> ribbonContextContainers);

        /// <summary>
        /// Currently selected ribbon tab.
        /// </summary>
        RibbonTab SelectedRibbonTab { get; set; }

        /// <summary>
        /// Set currently selected ribbon tab by ribbon tab header.
        /// </summary>
        /// <param name="tabName">Ribbon tab to be selected header.</param>
        void SelectRibbonTab(string tabName);

        /// <summary>
        /// Gets ribbon's tab context, which should be visible by default
        /// </summary>
        /// <param name="selection">Vector of selected objects</param>
        /// <returns>Identifier of context, that should have been chosen as default for
        /// the given selection</returns>
        string GetDefaultRibbonContext(ICollection selection);

        /// <summary>
        /// True while the ribbon is collapsed, so callers can tell whether its tabs are showing.
        /// </summary>
        bool IsRibbonMinimized { get; }

    }
}
