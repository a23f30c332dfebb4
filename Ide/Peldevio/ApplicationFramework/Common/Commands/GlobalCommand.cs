/*
 * A command with no logic of its own. CanExecute and Execute resolve IGlobalCommandService from
 * the service container on every call and delegate to it. When that service is absent, the command
 * reports not executable and does nothing. By default it registers with ICommandManagerService at
 * construction and reports requery as enabled.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Commands;

public class GlobalCommand : CommandBase
{
    /// <summary>
    /// Registration needs both the flag and a resolved command manager; passing false skips it,
    /// though IsCanExecuteRequeryEnabled still returns true.
    /// </summary>
    public GlobalCommand(bool isAutomaticRequeryEnabled = true)
    {
        if (isAutomaticRequeryEnabled)
        {
            var commandManager = Core.Api.Service.ServiceContainerCF.GetServiceSafe<ICommandManagerService>();
            if (commandManager != null)
            {
                commandManager.RegisterCommand(this);
            }
        }
    }

    protected override bool CanExecute(object parameter)
    {
        var commandStateNotification = false;
        var globalCommandService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IGlobalCommandService>();
        // A missing service yields false rather than an exception.
        return globalCommandService == null ? false : globalCommandService.CanExecute(this, parameter, out commandStateNotification);
    }

    protected override void Execute(object parameter)
    {
        var commandStateNotification = false;
        var globalCommandService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IGlobalCommandService>();
        if (globalCommandService == null)
        {
            return;
        }

        globalCommandService.Execute(this, parameter, out commandStateNotification);
    }

    protected override bool IsCanExecuteRequeryEnabled
    {
        get { return true; }
    }
}
