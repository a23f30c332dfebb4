/*
 * Keeps the project's single license root component in step with the current target terminal. On
 * construction the designer subscribes to project load and create events and to target-change
 * broadcasts, and each of these leads into OnProjectEvents. That method rereads the panel name,
 * panel type group, OEM id, hardware ids per panel group, tag limit and product family registry
 * path, writes them onto the component, then tells the IDE license service that settings changed.
 * Dispose unhooks the project manager handlers.
 */
using System;
using System.Collections.Generic;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.License;

namespace Peldevio.ApplicationFramework.Tools.License
{
	public class LicenseRootDesigner : DesignerBase
	{
		private readonly ILazy<ITargetService> _target;
		private readonly ILazy<IBrandServiceIde> _brandService;

		public LicenseRootDesigner()
			: base(typeof(LicenseDesignerView))
		{
			_target = ServiceContainerCF.GetServiceLazy<ITargetService>();

			InitProjectManager();
			_brandService = ServiceContainerCF.GetServiceLazy<IBrandServiceIde>();
		}

		private void InitProjectManager()
		{
			IProjectManager projectManager = ServiceContainerCF.GetService<IProjectManager>();

			if (projectManager != null)
			{
				projectManager.ProjectLoaded += OnProjectEvents;
				projectManager.ProjectCreated += OnProjectEvents; // after OpenProject()
			}

			IEventBrokerService eventService = ServiceContainerCF.GetService<IEventBrokerService>();

			if (eventService != null)
			{
				eventService.Subscribe<TargetChangedEvent, TargetChangedEventArgs>(OnTargetChanged);
			}
		}

		private void RemoveProjectManagerEvents()
		{
			IProjectManager projectManager = ServiceContainerCF.GetService<IProjectManager>();

			if (projectManager != null)
			{
				projectManager.ProjectLoaded -= OnProjectEvents;
				projectManager.ProjectCreated -= OnProjectEvents; // after OpenProject()
			}
		}

		private void OnTargetChanged(TargetChangedEventArgs e)
		{
			// Sender and args are passed as null because OnProjectEvents ignores both, so a target
			// change triggers the same full refresh as a project load.
			OnProjectEvents(null, null);
		}

		private void OnProjectEvents(object sender, EventArgs e)
		{
			// The component is found again on each event rather than cached, so the refresh
			// follows whichever license item the project currently holds.
			ILicenseRootComponent licenseRoot = GetLicenseRoot();
			licenseRoot.ProjectPanelName = GetProjectPanelName();
			licenseRoot.ProjectPanelTypeGroup = GetProjectPanelTypeGroup();
			licenseRoot.OemId = GetOemId();
			licenseRoot.PanelHardwareIDs = GetPanelHardwareIDs();
			licenseRoot.ExtendedTagLimit = GetExtendedTagLimit();
			licenseRoot.ProductFamilyRegistryPath = GetProductFamilyRegistryPath();
			
			// The license service is optional here; without it the component is still updated but
			// no SettingsChanged notification is raised.
			ILicenseServiceIDE licenseServiceIde = ServiceContainerCF.GetService<ILicenseServiceIDE>();
			licenseServiceIde?.FireSettingsChanged();
		}

		private string GetProductFamilyRegistryPath() => _brandService.Value.ProductFamilyRegistryPath;

		/// <summary>
		/// Every terminal-derived value goes through this cast, so the name, group and OEM id all
		/// come from the same current target description.
		/// </summary>
		private ITerminal GetTerminal() => _target.Value.CurrentTargetInfo.TerminalDescription as ITerminal;

		private string GetProjectPanelName() => GetTerminal().Name;

		private PanelTypeGroup GetProjectPanelTypeGroup() => GetTerminal().PanelTypeGroup;

		private int GetOemId() => GetTerminal().OemId;

		private ILicenseRootComponent GetLicenseRoot() => GetLicenseProjectItem().ContainedObject as ILicenseRootComponent;

		private IProjectItem GetLicenseProjectItem()
		{
			IList<IDesignerProjectItem> list = ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItems(typeof(LicenseRootComponent));
			// With zero items, or with more than one, this returns null rather than choosing one.
			if (list.Count != 1)
				return null;
			return list[0];
		}

		/// <summary>
		/// Collects the hardware ids of every known terminal, grouped by panel type group. For
		/// example, terminals A (group X, ids a2 and a1) and B (group X, id b1) give one entry X
		/// holding all three ids, sorted. Duplicate ids are kept.
		/// </summary>
		private Dictionary<PanelTypeGroup, IPanelHardwareIdList> GetPanelHardwareIDs()
		{
			Dictionary<PanelTypeGroup, IPanelHardwareIdList> result = new Dictionary<PanelTypeGroup, IPanelHardwareIdList>();

			foreach (ITerminal terminal in GetTerminalList())
			{
				if (result.TryGetValue(terminal.PanelTypeGroup, out IPanelHardwareIdList list) == false)
				{
					list = new PanelHardwareIdList();
					result.Add(terminal.PanelTypeGroup, list);
				}

				// Indexing by key reaches the same list that TryGetValue returned or that was just
				// added, so ids from every terminal in a group end up in one list.
				result[terminal.PanelTypeGroup].IdList.AddRange(terminal.HardwareIds);
			}

			foreach (KeyValuePair<PanelTypeGroup, IPanelHardwareIdList> kv in result)
				kv.Value.IdList.Sort();

			return result;
		}

        private IList<ITerminal> GetTerminalList() => ServiceContainerCF.GetService<ITerminalManagerService>().GetTerminalList();

        /// <summary>
        /// Always reports zero, so each refresh sets the component's extended tag limit to 0.
        /// </summary>
        private int GetExtendedTagLimit() => 0;

        protected override void Dispose(bool disposing)
        {
	        // Base disposal runs first, then the project handlers are removed so a disposed
	        // designer no longer receives refresh callbacks.
	        base.Dispose(disposing);

			RemoveProjectManagerEvents();
		}
    }
}
