/*
 * Clears the inherited AuditTrail when its designer item is removed from the project. The
 * constructor subscribes to the project manager's ProjectItemRemoved event. The handler ignores
 * items that are not designer items for the AuditTrail type, and items that hold a different
 * object.
 */
using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    public class AuditTrailServiceIde : AuditTrailService
    {
        #region Constructor

        public AuditTrailServiceIde()
        {
            var projectManager = ServiceContainerCF.GetService<IProjectManager>();
            projectManager.ProjectItemRemoved += OnProjectItemRemoved;
        }

        #endregion

        #region Private Methods

        private void OnProjectItemRemoved(object sender, ProjectItemFactoryEventArgs e)
        {
            if (!(e.ProjectItem is DesignerProjectItem designerProjectItem))
            {
                return;
            }

            // Compares type full names rather than Type instances.
            if (((IDesignerProjectItem)designerProjectItem).DesignerType.FullName != typeof(AuditTrail).FullName)
            {
                return;
            }

            if (designerProjectItem.ContainedObject.Equals(AuditTrail))
            {
                AuditTrail = null;
            }
        }

        #endregion
    }
}
