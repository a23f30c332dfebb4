/*
 * Decides whether fast logging counts as a runtime feature for the open project, based on its
 * terminal name. The project manager comes lazily from the service container by default, or is
 * injected through the second constructor, and is only dereferenced when IsRuntimeFeature is read.
 */
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Features
{
    public sealed class FastLoggingFeatureIde : FastLoggingFeatureCF
    {
        private readonly ILazy<IProjectManager> projectManager;

        #region Constructors and Destructors

        public FastLoggingFeatureIde()
            : this(ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        public FastLoggingFeatureIde(ILazy<IProjectManager> projectManager)
        {
            this.projectManager = projectManager;
        }

        #endregion

        #region Properties

        protected override bool IsRuntimeFeature
        {
            get
            {
                // Reads project and terminal on each access; the SD-card-only check runs only if
                // the any-storage check returns false.
                return IsFastLoggingToAnyStorageApprovedForPanelName(projectManager.Value.Project.Terminal.Name) ||
                       IsFastLoggingToOnlySdCardStorageApprovedForPanelName(projectManager.Value.Project.Terminal.Name);
            }
        }

        protected override System.Type RuntimeFeatureType { get { return typeof(FastLoggingFeatureCF); } }

        #endregion
    }
}
