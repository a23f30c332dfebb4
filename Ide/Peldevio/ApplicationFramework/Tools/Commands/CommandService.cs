/*
 * Routes command-service calls through protected virtual members that derived classes supply or
 * override. Subclasses implement the generic CanExecute and Execute, and can use the Execute
 * helper to run an action for one specific command. Tool activation defaults to refusing and doing
 * nothing. Appearance commands default to a DefaultAppearanceCommands built from the service
 * provider on first use.
 */
using System;
using System.Drawing.Design;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Commands
{
    /// <summary>
    /// Ide command service.
    /// </summary>
    public abstract class CommandService : CommandServiceBase, ICommandService
    {
        /// <summary>
        /// Fields
        /// </summary>
		private IAppearanceCommands _appearanceCommands;

        /// <summary>
        /// Constructors
        /// </summary>
        public CommandService(IServiceProvider serviceProvider) : base(serviceProvider)
        {

        }

        /// <summary>
        /// Properties
        /// </summary>
		protected virtual IAppearanceCommands AppearanceCommands
		{
			get
			{
				// Created on first read and reused afterwards; a subclass can override the
				// property to supply its own implementation.
				if (_appearanceCommands == null)
					_appearanceCommands = new DefaultAppearanceCommands(ServiceProvider);

				return _appearanceCommands;
			}
		}

        /// <summary>
        /// The Methods
        /// </summary>
        protected abstract bool CanExecute<T>(ICommand command, T parameter, out bool isHandled);
        protected abstract void Execute<T>(ICommand command, T parameter, out bool isHandled);

        /// <summary>
        /// The Protected Methods
        /// </summary>
        protected bool Execute(ICommand triggeredCommand, ICommand command, System.Action action, out bool isHandled)
        {
            isHandled = false;

            // Compares by reference, so the action runs only when triggeredCommand is the same
            // instance as command; otherwise false is returned and isHandled stays false.
            if (triggeredCommand != command)
                return isHandled;

            isHandled = true;
            action();

            return isHandled;
        }

        protected virtual bool CanActivateTool(Type type)
        {
            // By default no type can be activated, and ActivateTool does nothing until overridden.
            return false;
        }

        protected virtual void ActivateTool(Type type)
        {

        }

        protected virtual bool CanActivateTool(ToolboxItem toolboxItem)
        {
            return false;
        }

        protected virtual void ActivateTool(ToolboxItem toolboxItem)
        {

        }

        /// <summary>
        /// The ICommandService methods
        /// </summary>
        bool ICommandService.CanExecute<T>(ICommand command, T parameter, out bool isHandled)
        {
            // Explicit interface members only forward, so behaviour changes by overriding the
            // protected members.
            return CanExecute<T>(command, parameter, out isHandled);
        }

        void ICommandService.Execute<T>(ICommand command, T parameter, out bool isHandled)
        {
            Execute<T>(command, parameter, out isHandled);
        }

        /// <summary>
        /// The Methods
        /// </summary>
        bool ICommandService.CanActivateTool(Type type)
        {
            return CanActivateTool(type);
        }

        void ICommandService.ActivateTool(Type type)
        {
            ActivateTool(type);
        }

        bool ICommandService.CanActivateTool(ToolboxItem toolboxItem)
        {
            return CanActivateTool(toolboxItem);
        }

        void ICommandService.ActivateTool(ToolboxItem toolboxItem)
        {
            ActivateTool(toolboxItem);
        }

        IAppearanceCommands ICommandService.AppearanceCommands
        {
            get 
            {
                return AppearanceCommands;
            }
        }
    }

    /// <summary>
    /// Adds nothing to AppearanceCommandsBase; it is the fallback instance returned by the
    /// AppearanceCommands property.
    /// </summary>
    public class DefaultAppearanceCommands : AppearanceCommandsBase
    {
		public DefaultAppearanceCommands (IServiceProvider serviceProvider) : base(serviceProvider)
		{
		}
    }
}
