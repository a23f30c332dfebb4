/*
 * Scans every global data item of the global controller and adds one warning when any item is set
 * up for data exchange but has no trigger. The parameterless constructor gets its services lazily,
 * so the OPC client service is resolved only when Validate reads it. Validation always succeeds;
 * the finding appears only in the error list.
 */
using System.Linq;

using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Core.Api.ProjectValidation;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Validation
{
  /// <summary>
  /// Validates data exchange when value changed
  /// </summary>
  [Export(typeof(IProjectValidator)), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506: Code too big")]
  sealed class DataExchangeOnValueChangeValidator : ProjectValidatorBase
  {
    /// <summary>
    /// Lazy handle that is resolved on first use inside Validate.
    /// </summary>
    private ILazy<IOpcClientServiceIde> openOpcServer;

    /// <summary>
    /// C'tor
    /// </summary>
    public DataExchangeOnValueChangeValidator()
      : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<Core.Api.GlobalReference.IGlobalReferenceService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IErrorListService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IOutputWindowService>())
    {
    }

    /// <summary>
    /// C'tor
    /// </summary>
    internal DataExchangeOnValueChangeValidator(ILazy<IOpcClientServiceIde> openOpcServer, ILazy<Core.Api.GlobalReference.IGlobalReferenceService> globalReferenceService, ILazy<IErrorListService> errorListService, ILazy<IOutputWindowService> outputWindowService)
      : base(globalReferenceService, errorListService, outputWindowService)
    {
      Assert.IsNotNull(openOpcServer, "openOpcServer is null!");
      this.openOpcServer = openOpcServer;
    }

    public override bool Validate()
    {
      // The tags are materialized once with ToArray before the check runs.
      var allDataItems = this.openOpcServer.Value.GlobalController.GetAllTags<IGlobalDataItem>(TagsPredicate.All).ToArray();

      // An item matches only when both are true: Trigger.IsNone and IsSetupForDataExchange. An
      // item with a trigger, or one not set up for exchange, passes. Any stops at the first match,
      // so at most one warning is added.
      if (allDataItems.Any(globalDataItem => globalDataItem.Trigger.IsNone && globalDataItem.IsSetupForDataExchange))
      {
        this.ShowWarning();
      }

      // Returns true even after the warning is added.
      return true;
    }

    private void ShowWarning()
    {
      ErrorListService.AddNewCompilerError(Resources.Texts.TextsIde.DataExchangeOnValueChangeWarning, true);
    }
  }
}
