using Core.Api.ProjectValidation;
using Core.Api.Tools;
using Core.Utilities.Assertion;
using Core.Utility.ToolsCommon;
using System;
using System.ComponentModel.Composition;

/// <summary>
/// ProjectValidatorService Tool class
/// </summary>
[Export(typeof(ITool))]
internal sealed class ProjectValidationTool : Core.Engine.Utilities.ToolIde
{
    private readonly Lazy<IProjectValidatorService> _projectValidatorService;

    /// <summary>
    /// Prevents a default instance of the <see cref="ProjectValidationTool" /> class from being created.
    /// </summary>
    /// <param name="projectValidatorService">Project validator service lazy loader </param>
    [ImportingConstructor]
    public ProjectValidationTool([Import]
                                 Lazy<IProjectValidatorService> projectValidatorService)
    {
        Assert.IsNotNull(projectValidatorService, Resource.ProjectValidatorIdeErrProjectValidatorIdeServiceNotFound);

        _projectValidatorService = projectValidatorService;
    }

    public override void RegisterServices()
    {
        // Registers a factory, so the validator service is created only when first requested, not
        // when tools register.
        RegisterServiceLazy(GetProjectValidatorService);
    }

    private IProjectValidatorService GetProjectValidatorService()
    {
        return _projectValidatorService.Value;
    }
}
