using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Validation
{
  /// <summary>
  /// The rest of the GEN2 driver validator: the cached OPC client service and the check itself.
  /// </summary>
  sealed partial class GEN2DriverValidator
  {
    IOpcClientServiceIde openOpcServer;

    public override bool Validate()
    {
      // With no OPC client service there is nothing to check, and false stops the build.
      if (this.OpcClientService == null)
      {
        return false;
      }

      // A GEN2 driver is shipped as a cabinet file named by the controller's initialization string.
      foreach (var controller in this.OpcClientService.Controllers.Where(c => c.DataSourceType == DataSourceType.CONTROLLER && c.DriverFormat == DriverFormat.GEN2))
      {
        if (string.IsNullOrEmpty(controller.DriverInitializationString) || !File.Exists(controller.DriverInitializationString))
        {
          string errorMsg = string.Format(Resources.Texts.TextsIde.FailedToLoadDriver, controller.Name, controller.DriverInitializationString);

          // false adds an error rather than a warning.
          ErrorListService.AddNewCompilerError(errorMsg, false);
          return false;
        }
      }

      return true;
    }
  }
}
