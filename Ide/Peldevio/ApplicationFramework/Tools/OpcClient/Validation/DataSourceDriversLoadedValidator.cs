/*
 * Checks that every controller-type data source of the OPC client service has its driver loaded.
 * It stops at the first one that has not, adds an error naming the controller and its driver
 * library, and returns false. Unlike the other validators, it passes no services to the base
 * constructor.
 */
using System.Linq;

using System.ComponentModel.Composition;
using System.IO;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Core.Api.ProjectValidation;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Validation
{
  /// <summary>
  /// Validates that the loaded drivers was successfull loaded
  /// </summary>
  [Export(typeof(IProjectValidator))]
  internal sealed class DataSourceDriversLoadedValidator : ProjectValidatorBase
  {
    ILazy<IOpcClientServiceIde> openOpcServer;

    /// <summary>
    /// C'tor
    /// </summary>
    public DataSourceDriversLoadedValidator()
      : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>()) { }

    /// <summary>
    /// C'tor
    /// </summary>
    public DataSourceDriversLoadedValidator(ILazy<IOpcClientServiceIde> openOpcServer)
    {
      Assert.IsNotNull(openOpcServer, "openOpcServer is null!");

      this.openOpcServer = openOpcServer;
    }

    public override bool Validate()
    {
      // If the service value is missing, validation fails without adding any error-list entry.
      if (this.openOpcServer?.Value == null)
      {
        return false;
      }

      // Only data sources of type CONTROLLER are checked; all others are skipped.
      foreach (var controller in this.openOpcServer.Value.Controllers.Where(c => c.DataSourceType == DataSourceType.CONTROLLER))
      {
        if (!controller.IsDriverLoaded)
        {
          // Both formats are compared as ints because they are different enum types. For a plug-in
          // driver, the name is the file name of the initialization string without its extension,
          // so "Drivers\Foo.dll" gives "Foo"; otherwise the Driver property is used.
          string driverLibName = (int)controller.DriverFormat == (int)DataSourceDriverFormat.PlugIn
                                   ? Path.GetFileNameWithoutExtension(controller.DriverInitializationString)
                                   : controller.Driver;

          string errorMsg = string.Format(Resources.Texts.TextsIde.FailedToLoadDriver, controller.Name, driverLibName);

          ErrorListService.AddNewCompilerError(errorMsg, false);

          // Returning at the first failure means that later controllers with unloaded drivers are
          // not reported in the same run.
          return false;
        }
      }

      // Also reached when there are no controller-type data sources.
      return true;
    }
  }
}
