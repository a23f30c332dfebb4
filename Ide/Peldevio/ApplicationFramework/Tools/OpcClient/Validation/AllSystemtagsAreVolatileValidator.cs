/*
 * Checks the system tags of the global controller and adds a single entry to the error list when
 * any of them is non-volatile. The parameterless constructor gets the OPC client service lazily,
 * along with the services the base validator needs. Validate reads the lazy value only when it
 * runs, fetches the system tags and hands them to the private check.
 */
using System.Linq;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Core.Api.ProjectValidation;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Validation
{
  /// <summary>
  /// Warns when system tags are set up as non-volatile
  /// </summary>
  [Export(typeof(IProjectValidator)), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506: Code too big")]
  class AllSystemtagsAreVolatileValidator : ProjectValidatorBase
  {
    /// <summary>
    /// Lazy handle whose Value is read only when Validate runs, not at construction.
    /// </summary>
    private ILazy<IOpcClientServiceIde> openOpcServer;

    /// <summary>
    /// C'tor
    /// </summary>
    public AllSystemtagsAreVolatileValidator()
      : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<Core.Api.GlobalReference.IGlobalReferenceService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IErrorListService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IOutputWindowService>())
    {
    }

    /// <summary>
    /// C'tor
    /// </summary>
    public AllSystemtagsAreVolatileValidator(ILazy<IOpcClientServiceIde> openOpcServer, ILazy<Core.Api.GlobalReference.IGlobalReferenceService> globalReferenceService, ILazy<IErrorListService> errorListService, ILazy<IOutputWindowService> outputWindowService)
      : base(globalReferenceService, errorListService, outputWindowService)
    {
      // Guards against a null handle before it is stored, because Validate dereferences it without
      // checking.
      Assert.IsNotNull(openOpcServer, "openOpcServer is null!");
      this.openOpcServer = openOpcServer;
    }

    public override bool Validate()
    {
      var tags = this.openOpcServer.Value.GlobalController.GetAllTags<IGlobalDataItem>(TagsPredicate.SystemTags);
      validateVolatileOnSystemtags(tags);
      // Always returns true, so non-volatile system tags never fail validation; the finding
      // appears only in the error list.
      return true;
    }

    private void validateVolatileOnSystemtags(System.Collections.Generic.IEnumerable<IGlobalDataItem> tags)
    {
      var checkSet = tags.Where(t => t.NonVolatile);
      // One entry is added however many tags match: three non-volatile system tags still give a
      // single warning, and an empty tag set adds nothing.
      if (checkSet.Any())
      {
        ErrorListService.AddNewCompilerError(Resources.Texts.TextsIde.WarningNonVolatileSystemTagsFound, true);
      }
    }
  }
}
