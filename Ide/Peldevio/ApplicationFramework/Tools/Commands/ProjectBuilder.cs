/*
 * Runs a project build either as a download to a target or as a project export, after optionally
 * asking the user for export settings. Both public entry points follow the same order: the
 * settings step, then BuildAsync, then copying the project's production flag into IsProductionMode
 * and resetting its publish-needed state. TransferOrExportMode picks between download and export,
 * so callers set it before building. Services are held as lazy references, resolved from the
 * service container by the parameterless constructor or injected by the internal one.
 */
using System;
using Core.Api.Feature;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Transfer.Feature;
using Peldevio.ApplicationFramework.Tools.Transfer.Feature.vNext;
using Peldevio.ApplicationFramework.Interfaces;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.Commands
{
    /// <summary>
    /// Project Build
    /// </summary>
    public class ProjectBuilder : IProjectBuilder
    {
        /// <summary>
        /// Lazy references put off service lookup until .Value is first read, so no service is
        /// resolved during construction.
        /// </summary>
        private readonly ILazy<IProjectManager> _projectManagerReference;
        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityServiceReference;
        private readonly ILazy<ITransferClientViewService> _transferClientViewServiceReference;
        private readonly ILazy<IProjectExportSettingsService> _projectExportSettingsServiceReference;

        #region constructors

        /// <summary>
        /// Resolves all four services lazily from the shared service container and passes them on
        /// to the internal constructor.
        /// </summary>
        public ProjectBuilder()
            : this(
                Core.Api.Service.ServiceContainerCF.GetServiceLazy<IProjectManager>(),
                Core.Api.Service.ServiceContainerCF.GetServiceLazy<ITransferClientViewService>(),
                Core.Api.Service.ServiceContainerCF.GetServiceLazy<IProjectExportSettingsService>(),
                Core.Api.Service.ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// Constructor for unit testing only
        /// </summary>
        internal ProjectBuilder(ILazy<IProjectManager> projectManagerReference, ILazy<ITransferClientViewService> transferClientViewServiceReference, ILazy<IProjectExportSettingsService> projectExportSettingsServiceReference, ILazy<IFeatureSecurityServiceIde> featureSecurityServiceReference)
        {
            // Each reference must be non-null, though the service behind it is not resolved here.
            Assert.IsNotNull(projectManagerReference, nameof(projectManagerReference));
            Assert.IsNotNull(transferClientViewServiceReference, nameof(transferClientViewServiceReference));
            Assert.IsNotNull(projectExportSettingsServiceReference, nameof(projectExportSettingsServiceReference));
            Assert.IsNotNull(featureSecurityServiceReference, nameof(featureSecurityServiceReference));
            _projectManagerReference = projectManagerReference;
            _transferClientViewServiceReference = transferClientViewServiceReference;
            _projectExportSettingsServiceReference = projectExportSettingsServiceReference;
            _featureSecurityServiceReference = featureSecurityServiceReference;
        }
        #endregion

        #region properties

        /// <summary>
        /// Only the exact, case-sensitive string "Transfer" selects download; null or any other
        /// value leads to export.
        /// </summary>
        public string TransferOrExportMode { get; set; }

        /// <summary>
        /// Overwritten from the project after each completed build; if the settings step cancels,
        /// it keeps its earlier value.
        /// </summary>
        public bool IsProductionMode { get; set; }

        public bool PublishPackage { get; set; }

        #endregion

        /// <summary>
        /// Test builds the project.
        /// </summary>
        public async Task TestBuildAsync()
        {
            // A declined dialog returns before building, so neither IsProductionMode nor the
            // publish-needed state changes.
            if (!ShowExportOptionsDialog(forProductionMode: false))
            {
                return;
            }

            await BuildAsync();

            // Read after the build finishes, so it reflects the project's mode as it stands once
            // the settings step and build have run.
            IsProductionMode = _projectManagerReference.Value.Project.IsProductionMode;
            _projectManagerReference.Value.Project.ResetIsPublishNeeded();
        }

        /// <summary>
        /// Production build of the project.
        /// </summary>
        public async Task ProductionBuildAsync()
        {
            // Same flow as the test build, but the settings step is told to prepare production
            // settings.
            if (!ShowExportOptionsDialog(forProductionMode: true))
            {
                return;
            }

            await BuildAsync();

            IsProductionMode = _projectManagerReference.Value.Project.IsProductionMode;
            _projectManagerReference.Value.Project.ResetIsPublishNeeded();
        }

        /// <summary>
        /// Returns false only when the feature is activated and the user declines the dialog; with
        /// the feature off, default settings for the mode are applied and the result is true.
        /// </summary>
        private bool ShowExportOptionsDialog(bool forProductionMode)
        {
            bool requestedExportOptionsDialog = _featureSecurityServiceReference.Value.IsActivated<ShowExportOptionsDialogFeature>();
            if (requestedExportOptionsDialog)
            {
                bool dialogReturn = _projectExportSettingsServiceReference.Value.RequestUserPreferences(forProductionMode);
                if (!dialogReturn)
                {
                    return false;
                }
            }
            else
            {
                // if configured, set the default export settings
                _projectExportSettingsServiceReference.Value.SetDefaultSettingsBasedOnBuildMode(forProductionMode);
            }

            return true;
        }

        private async Task BuildAsync()
        {
            // For example, a value of "transfer" in lower case does not match and falls through to
            // export.
            if (TransferOrExportMode == "Transfer")
            {
                // This call is not awaited, so the caller continues as soon as it returns.
                _transferClientViewServiceReference.Value.ShowDowloadToTarget();
            }
            else
            {
                // Only the export path is awaited, so the post-build steps in the callers run
                // after the export task completes.
                await _projectManagerReference.Value.ExportProjectAsync();
            }
        }
    }
}
