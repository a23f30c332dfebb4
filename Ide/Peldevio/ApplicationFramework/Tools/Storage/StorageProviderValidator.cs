/*
 * Fails project validation when the project's storage provider is not one the current target
 * supports. Validate asks the storage service for the providers the target supports and checks the
 * project's configured provider display name against that list. If the name is not found, it
 * records an error in the error list and returns false. All three services are held lazily and are
 * resolved when Validate first uses them.
 */
namespace Peldevio.ApplicationFramework.Tools.Storage
{
    using System.ComponentModel.Composition;
    using System.Linq;
    using Build.BuildManager.ProjectValidation;
    using Core.Api.ProjectTarget;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Storage.Common;
    using Interfaces;
    using Resources.Texts;

    [Export(typeof(Core.Api.ProjectValidation.IProjectValidator))]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1506:AvoidExcessiveClassCoupling", Justification = "Necessary to check multiple environment settings")]
    internal sealed class StorageProviderValidator : ProjectValidatorBase
    {
        private readonly ILazy<IStorageService> storageServiceLazy;
        private readonly ILazy<ITargetService> targetService;
        private readonly ILazy<IProjectManager> projectManager;

        /// <summary>
        /// Takes all three dependencies from the service container.
        /// </summary>
        private StorageProviderValidator()
            : this(
                ServiceContainerCF.GetServiceLazy<IStorageService>(),
                ServiceContainerCF.GetServiceLazy<ITargetService>(),
                ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        private StorageProviderValidator(
            ILazy<IStorageService> storageServiceLazy,
            ILazy<ITargetService> targetService,
            ILazy<IProjectManager> projectManager)
        {
            this.storageServiceLazy = storageServiceLazy;
            this.targetService = targetService;
            this.projectManager = projectManager;
        }

        public override bool Validate()
        {
            // Target id and platform version are passed as the target holds them, and providers are matched by
            // display name.
            var supportedProviders = this.storageServiceLazy.Value.ProvidersSupportedByTarget(
                this.targetService.Value.CurrentTarget.Id,
                this.targetService.Value.CurrentTarget.PlatformVersion);

            if (!supportedProviders.Contains(this.projectManager.Value.Project.StorageProviderSettings.DisplayName))
            {
                // The error is added before false is returned, so the caller gets both the message
                // and the failed result.
                ErrorListService.AddNewCompilerError(TextsIde.StorageProviderNotSupported, false);
                return false;
            }

            // A supported provider adds nothing to the error list.
            return true;
        }
    }
}
