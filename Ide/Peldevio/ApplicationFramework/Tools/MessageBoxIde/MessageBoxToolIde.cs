/*
 * Registers the IDE message box service when the tool starts, letting one instance serve several
 * service interfaces.
 */
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ErrorReporter;
using Peldevio.ApplicationFramework.Tools.Messagebox;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.MessageBoxIde
{
  /// <summary>
  /// The messagebox tool provides access to messagebox.
  /// </summary>
  [DependentUpon(typeof(MessageBoxTool), typeof(ProjectManager.ProjectManager))]
  [PeldevioTool]
  public class MessageBoxToolIde : Peldevio.ApplicationFramework.Common.Tools.ToolBaseIde
  {
    /// <summary>
    /// Initializes the tool with its type name.
    /// </summary>
    protected override void Init()
    {
      base.Init();
      Name = GetType().Name;
    }

    protected override void RegisterServices()
    {
      // One instance is registered under all three message box interfaces. Captions and
      // LastDialogClosed subscribers are therefore shared, whichever interface a caller resolves.
      var messageBoxServiceIde = new MessageBoxServiceIde();

      RegisterService<IMessageBoxServiceIde>(messageBoxServiceIde);
      ReplaceService<IMessageBoxServiceCF>(messageBoxServiceIde);
      ReplaceService<IMessageBoxService>(messageBoxServiceIde);

      // The error reporter is built lazily and wraps the same instance, so its reports appear in
      // the IDE dialogs.
      ReplaceServiceLazy<IErrorReporterService>(() => new ErrorReporterService(messageBoxServiceIde));

      base.RegisterServices();
    }
  }
}
