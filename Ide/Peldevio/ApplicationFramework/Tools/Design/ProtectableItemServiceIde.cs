/*
 * Decides whether protectable items are visible and editable by comparing an item's project GUID
 * with the GUID of the currently open project. The project manager is resolved lazily on first
 * use. An item is visible when it is public or owned by the open project, and enabled only when it
 * is owned.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using static global::Core.Utilities.Assertion.Assert;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Design
{
    public class ProtectableItemServiceIde : IProtectableItemServiceIde
    {
        private readonly ILazy<IProjectManager> m_ProjectManager;

        /// <summary>
        /// The parameterless constructor fetches both dependencies lazily from the service
        /// container.
        /// </summary>
        public ProtectableItemServiceIde()
            : this
            (ServiceContainerCF.GetServiceLazy<IProjectManager>(),
             ServiceContainerCF.GetServiceLazy<Core.Api.Feature.IFeatureSecurityServiceIde>())
        {
        }

        public ProtectableItemServiceIde(
            ILazy<IProjectManager> projectManager,
            ILazy<Core.Api.Feature.IFeatureSecurityServiceIde> featureSecurityServiceIde)
        {
            IsNotNull(projectManager);
            m_ProjectManager = projectManager;
            IsNotNull(featureSecurityServiceIde);
        }

        public virtual bool IsVisible(IProtectableItem protectableItem)
        {
            // With no item or no open project, nothing is hidden.
            if (protectableItem is null || !m_ProjectManager.Value.IsProjectOpen)
            {
                return true;
            }

            return protectableItem.IsPublic || IsCreatedByCurrentProject(protectableItem);
        }

        public virtual bool IsEnabled(IProtectableItem protectableItem)
        {
            // A null item or a closed project also counts as enabled, because
            // IsCreatedByCurrentProject returns true in those cases.
            return IsCreatedByCurrentProject(protectableItem);
        }

        public virtual bool IsCreatedByCurrentProject(IProjectGuid projectGuidItem)
        {
            if (projectGuidItem is null || !m_ProjectManager.Value.IsProjectOpen)
            {
                return true;
            }

            // Guid.CompareTo returns zero only for equal GUIDs, so this is an equality test.
            return projectGuidItem.ProjectGuid.CompareTo(m_ProjectManager.Value.Project.Guid) == 0;
        }
    }
}
