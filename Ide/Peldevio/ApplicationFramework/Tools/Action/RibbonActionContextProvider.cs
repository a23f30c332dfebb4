/*
 * Builds ribbon context entries for the designer selection. The selected component's action events
 * are read as a name-to-description map sorted by key. When exactly one component is selected,
 * each event becomes one ActionViewModel entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Actions;
using Peldevio.ApplicationFramework.Common.Ribbon;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels;
using Core.Api.Service;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Action
{
    public class RibbonActionContextProvider : RibbonAttributeContextProvider
    {
        #region Protected Methods

        protected override IList<IRibbonContextContainer> GetRibbonContextContainers(ICollection selectedObjects)
        {
            SortedDictionary<string, string> actionEvents = GetActionEvents();

            return this.CreateRibbonContextContainers(selectedObjects, actionEvents);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// With no selection service the result is an empty map, which leads to no containers.
        /// Otherwise the events of the primary selection alone are returned, even when several
        /// objects are selected.
        /// </summary>
        public static SortedDictionary<string, string> GetActionEvents()
        {
            var selectionService = ServiceContainerCF.GetServiceSafe<System.ComponentModel.Design.ISelectionService>();
            if (selectionService == null)
            {
                return new SortedDictionary<string, string>();
            }

            return ActionEventsHelper.GetActionEvents(selectionService.PrimarySelection);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns null unless selectedObjects holds exactly one item, and the caller adds the
        /// result to the list without checking it.
        /// </summary>
        private ActionViewModel CreateViewModel(ICollection selectedObjects, string eventName, string eventDescription)
        {
            ActionViewModel viewModel = null;

            if (selectedObjects.Count == 1)
            {
                viewModel = new ActionViewModel(eventName, eventDescription);
            }

            return viewModel;
        }

        private IList<IRibbonContextContainer> CreateRibbonContextContainers(ICollection selectedObjects, SortedDictionary<string, string> actionEvents)
        {
            IList<IRibbonContextContainer> containers = new List<IRibbonContextContainer>();
			var commandFacade = CommandFacade.Instance;

			// The count checked here comes from CommandFacade, not from selectedObjects. With one
			// selected component and three events, the list gets three entries, in key order.
			if (commandFacade.SelectedComponents.Count == 1)
            {
                foreach (KeyValuePair<string, string> item in actionEvents)
                {
                    ActionViewModel viewModel = this.CreateViewModel(selectedObjects, item.Key, item.Value);
                    containers.Add(viewModel);
                }
            }

            return containers;
        }
        #endregion
    }
}
