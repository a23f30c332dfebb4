/*
 * Tool that names itself after its runtime type. It registers a single MessageBoxService under
 * both message box interfaces, plus an error reporter factory that is bound to the same service.
 */
using Core.Api.DI;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ErrorReporter;

namespace Peldevio.ApplicationFramework.Tools.Messagebox
{
  /// <summary>
  /// Registers MessageBoxService to ServiceContainer.
  /// </summary>
  [PeldevioTool]
  public class MessageBoxTool : ToolBase
  {
    #region Methods

    protected override void Init()
    {
      base.Init();
      // Uses the runtime type, so a subclass registers under its own class name.
      Name = GetType().Name;
    }

    protected override void RegisterServices()
    {
      // One instance backs both interfaces, so texts and Shown/Closed events are shared by every
      // caller.
      MessageBoxService messageBox = new MessageBoxService();
      RegisterService(messageBox as IMessageBoxService);
      RegisterService(messageBox as IMessageBoxServiceCF);
      // The factory captures this same instance, so the error reporter shows its boxes through the
      // service registered above.
      RegisterServiceLazy(() => new ErrorReporterService(messageBox) as IErrorReporterService);
      base.RegisterServices();
    }

    #endregion
  }
}
