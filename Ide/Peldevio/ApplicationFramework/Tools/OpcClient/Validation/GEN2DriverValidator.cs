using System.ComponentModel.Composition;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Validation
{
  /// <summary>
  /// Validates that all the cabinet resources are present for GEN2 drivers
  /// </summary>
  /// <remarks>
  /// If cabinet resources are not present then the build is interrupted with errors.
  /// </remarks>
  [Export(typeof(IProjectValidator))]
  sealed partial class GEN2DriverValidator : ProjectValidatorBase
  {
    IControllerManagerServiceCF controllerManagerService;
    ICabinetHandler cabinetHandler;

    IIDEOptionsService ideOptionsService;

    /// <summary>
    ///   Access to the <see cref="IControllerManagerServiceCF" /> interface
    ///   for accessing the application information.
    /// </summary>
    IControllerManagerServiceCF ControllerConfigurationManager
    {
      // Resolved on first use and cached; GetServiceSafe is used here while the other properties
      // read the lazy service's Value.
      get
      {
        if (this.controllerManagerService == null)
        {
          this.controllerManagerService = ServiceContainerCF.GetServiceSafe<IControllerManagerServiceCF>();
        }

        return this.controllerManagerService;
      }
    }

    IOpcClientServiceIde OpcClientService
    {
      get
      {
        // A null result is not cached, so the lookup is repeated on each access until the service
        // resolves.
        if (openOpcServer == null)
        {
          openOpcServer = Core.Api.Service.ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>().Value;
        }
        return openOpcServer;
      }
    }

    IIDEOptionsService IDEOptionsService
    {
      get
      {
        if (this.ideOptionsService == null)
        {
          this.ideOptionsService = Core.Api.Service.ServiceContainerCF.GetServiceLazy<IIDEOptionsService>().Value;
        }

        return this.ideOptionsService;
      }
    }

    /// <summary>
    /// Get the cabinetHandler
    /// </summary>
    ICabinetHandler CabinetHandler
    {
      get
      {
        if (this.cabinetHandler == null)
        {
          // Resolved once and reused for the lifetime of the validator.
          this.cabinetHandler =  Core.Api.Service.ServiceContainerCF.GetServiceLazy<ICabinetHandler>().Value;
        }

        return this.cabinetHandler;
      }
    }
  }
}
