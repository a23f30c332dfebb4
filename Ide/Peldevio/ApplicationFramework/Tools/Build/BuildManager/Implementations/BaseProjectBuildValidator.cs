namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
    using Core.Api.ProjectValidation;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;

    /// <summary>
    /// The product strategies' build validator: before the build it runs the project validators
    /// (<see cref="IProjectValidatorService"/>); no validator in the repository runs after the build.
    /// </summary>
    internal class BaseProjectBuildValidator : IProjectBuildValidator
    {
        private readonly ILazy<IProjectValidatorService> projectValidatorService;

        public BaseProjectBuildValidator()
            : this(ServiceContainerCF.GetServiceLazy<IProjectValidatorService>())
        {
        }

        public BaseProjectBuildValidator(ILazy<IProjectValidatorService> projectValidatorService)
        {
            this.projectValidatorService = projectValidatorService;
        }

        public virtual bool ValidateProjectPreBuild()
        {
            return this.projectValidatorService.Value.Validate();
        }

        public virtual bool ValidateProjectPostBuild()
        {
            return true;
        }
    }
}
