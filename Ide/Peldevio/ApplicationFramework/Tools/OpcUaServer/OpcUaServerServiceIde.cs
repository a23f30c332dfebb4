/*
 * Registers an IDE-side OPC UA server service that reports whether the current project contains
 * the server root component. The tool depends on the project manager and builds the service with
 * the registered project item finder when services are registered. The server counts as enabled
 * only when exactly one OpcUaServerRootComponent project item exists. UpdateServerState checks
 * this again and raises ServerActivated or ServerDeactivated, so subscribers hear about the state
 * only when a caller invokes it.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaServer;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.OpcUaServer
{
    [PeldevioTool]
    [DependentUpon(typeof(ProjectManager.ProjectManager))]
    public class OpcUaServerServiceToolIde : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            var tagList = new OpcUaServerServiceIde(ServiceContainerCF.GetService<IProjectItemFinder>());
            base.RegisterService<IOpcUaServerServiceIde>(tagList);
        }
    }

    class OpcUaServerServiceIde : IOpcUaServerServiceIde
    {
        private readonly IProjectItemFinder _projectItemFinder;
        /// <summary>
        /// Private backing events, reachable only through the explicit interface accessors below.
        /// </summary>
        private event EventHandler _serverDeactivated;
        private event EventHandler _serverActivated;

        event EventHandler IOpcUaServerServiceIde.ServerDeactivated
        {
            add
            {
                _serverDeactivated += value;
            }
            remove
            {
                _serverDeactivated -= value;
            }
        }

        event EventHandler IOpcUaServerServiceIde.ServerActivated
        {
            add
            {
                _serverActivated += value;
            }
            remove
            {
                _serverActivated -= value;
            }
        }

        public OpcUaServerServiceIde(IProjectItemFinder projectItemFinder)
        {
            _projectItemFinder = projectItemFinder;
        }

        bool IOpcUaServerServiceIde.IsOpcUaServerEnabledInProject()
        {
            return IsOpcUaServerEnabled();
        }

        IOpcUaServerRootComponent IOpcUaServerServiceIde.GetOpcUaServerRootComponentOrNull()
        {
            IProjectItem projectItem = OpcUaServerRootComponentProjectItem();
            // Null when there is no single item or when its contained object does not implement
            // the interface.
            return (projectItem?.ContainedObject) as IOpcUaServerRootComponent;
        }

        void IOpcUaServerServiceIde.UpdateServerState()
        {
            // Raises one of the two events on every call, even if the state has not changed since
            // the last call.
            if (IsOpcUaServerEnabled())
            {
                OnServerActivated();
                return;
            }
            OnServerDeactivated();
        }

        private bool IsOpcUaServerEnabled()
        {
                return OpcUaServerRootComponentProjectItem() != null;
        }

        private IProjectItem OpcUaServerRootComponentProjectItem()
        {
            var projectItems = _projectItemFinder.GetProjectItems(typeof(OpcUaServerRootComponent));
            // Zero items and duplicates both count as no server, so two root components give null
            // and the server reads as disabled.
            if (projectItems.Count != 1)
                return null;
            return projectItems[0];
        }


        private void OnServerDeactivated()

        {
            // A new EventArgs is passed each time; with no subscribers nothing is raised.
            _serverDeactivated?.Invoke(this, new EventArgs());
        }


        private void OnServerActivated()

        {
            _serverActivated?.Invoke(this, new EventArgs());

        }
    }
}
