/*
 * Runs WPF commands with a typed parameter, reporting through an out isHandled flag. It also
 * activates tools by type or toolbox item and exposes the appearance commands.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.Drawing.Design;
    using System.Windows;
    using System.Windows.Input;

    public interface ICommandService
    {
        bool CanExecute<T>(ICommand command, T parameter, out bool isHandled);
        void Execute<T>(ICommand command, T parameter, out bool isHandled);

        bool CanActivateTool(Type type);
        void ActivateTool(Type type);
        bool CanActivateTool(ToolboxItem toolboxItem);
        void ActivateTool(ToolboxItem toolboxItem);

        IAppearanceCommands AppearanceCommands { get; }
    }
}
