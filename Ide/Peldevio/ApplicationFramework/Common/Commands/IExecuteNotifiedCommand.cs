namespace Peldevio.ApplicationFramework.Common.Commands
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// A command that tells when it has been executed.
    /// </summary>
    public interface IExecuteNotifiedCommand : ICommand
    {
        event EventHandler<CommandParameterEventArgs> Executed;
    }
}
