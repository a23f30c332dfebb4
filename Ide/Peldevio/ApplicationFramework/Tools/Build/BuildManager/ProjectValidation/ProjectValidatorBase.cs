/*
 * Base for project validators, holding lazily resolved global-reference, error-list and
 * output-window services. Each service is resolved only when its property or
 * WriteMessageToOutputWindow first touches its Value. The parameterless constructor takes all
 * three from ServiceContainerCF, one overload injects all three and asserts they are non-null, and
 * another injects only the error list. Subclasses implement Validate.
 */
using Core.Api.GlobalReference;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
  public abstract class ProjectValidatorBase : IProjectValidator
  {
    private readonly ILazy<IOutputWindowService> outputWindowService;
    private readonly ILazy<IErrorListService> errorListService;
    private readonly ILazy<IGlobalReferenceService> globalReferenceService;

    protected ProjectValidatorBase()
      : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(),
             ServiceContainerCF.GetServiceLazy<IErrorListService>(),
             ServiceContainerCF.GetServiceLazy<IOutputWindowService>())
    {
    }

    /// <summary>
    /// All constructors end here, so the non-null checks also cover the lazies resolved from the
    /// container by the other overloads.
    /// </summary>
    protected ProjectValidatorBase(ILazy<IGlobalReferenceService> globalReferenceService,
                                   ILazy<IErrorListService> errorListService,
                                   ILazy<IOutputWindowService> outputWindowService)
    {
      global::Core.Utilities.Assertion.Assert.IsNotNull<ILazy<IGlobalReferenceService>>(globalReferenceService, "globalReferenceService");
      global::Core.Utilities.Assertion.Assert.IsNotNull<ILazy<IErrorListService>>(errorListService, "errorListService");
      global::Core.Utilities.Assertion.Assert.IsNotNull<ILazy<IOutputWindowService>>(outputWindowService, "outputWindowService");
      this.globalReferenceService = globalReferenceService;
      this.errorListService = errorListService;
      this.outputWindowService = outputWindowService;
    }

    protected ProjectValidatorBase(ILazy<IErrorListService> errorListService)
      : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(), errorListService, ServiceContainerCF.GetServiceLazy<IOutputWindowService>())
    {
      this.errorListService = errorListService;
    }

    protected IGlobalReferenceService GlobalReferenceService
    {
      get { return globalReferenceService.Value; }
    }

    protected IErrorListService ErrorListService
    {
      get { return errorListService.Value; }
    }

    protected void WriteMessageToOutputWindow(string message)
    {
      // Resolves the output window service on first use, so a missing service surfaces here rather
      // than at construction.
      outputWindowService.Value.Print(message);
    }

    public abstract bool Validate();
  }
}
