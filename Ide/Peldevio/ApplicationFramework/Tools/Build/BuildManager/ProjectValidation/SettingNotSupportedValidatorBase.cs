using Core.Api.GlobalReference;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    /// <summary>
    /// Base of the validators that report project settings this version no longer supports: besides
    /// the services of every project validator it holds the project manager and the message box
    /// service, and lets a derived validator add its own extra validation steps.
    /// </summary>
    internal abstract class SettingNotSupportedValidatorBase : ProjectValidatorBase
    {
        private readonly ILazy<IProjectManager> projectManagerService;
        private readonly ILazy<IMessageBoxServiceIde> messageBoxService;

        protected SettingNotSupportedValidatorBase(ILazy<IGlobalReferenceService> globalReferenceService, ILazy<IErrorListService> errorListService, ILazy<IOutputWindowService> outputWindowService, ILazy<IProjectManager> projectManagerService, ILazy<IMessageBoxServiceIde> messageBoxService)
            : base(globalReferenceService, errorListService, outputWindowService)
        {
            Assert.IsNotNull(projectManagerService, nameof(projectManagerService));
            Assert.IsNotNull(messageBoxService, nameof(messageBoxService));
            this.projectManagerService = projectManagerService;
            this.messageBoxService = messageBoxService;
        }

        protected IProjectManager ProjectManagerService
        {
            get { return projectManagerService.Value; }
        }

        protected abstract void RunExtraValidationSteps(IErrorListService errorListService);

        protected abstract void UseExtraValidationSteps(IProject project);
    }
}
