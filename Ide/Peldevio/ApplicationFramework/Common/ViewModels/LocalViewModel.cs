using Peldevio.ApplicationFramework.Common.Data;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Common.ViewModels
{
    /// <summary>
    /// Represents a local view model type which will handle the command whether it is
    /// in the context of the current working level or not.
    /// </summary>
    [DebuggerDisplay("{GetType().Name,nq}: IsInContext: {IsInContext}, Commands: {m_LocalCommands.Count}")]
    public class LocalViewModel : NotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The command manager service is fixed at construction and receives every register,
        /// unregister and refresh request for this view model's commands.
        /// </summary>
        private readonly ICommandManagerService m_CommandManagerService;
        private readonly IList<ICommand> m_LocalCommands;
        private bool m_IsInContext;
        private bool m_IsDisposed;

        /// <summary>
        /// Instantiates the local view model.
        /// </summary>
        public LocalViewModel()
            : this(Core.Api.Service.ServiceContainerCF.GetService<ICommandManagerService>())
        {
        }

        /// <summary>
        /// Instantiates the local view model with a specific command manager service.
        /// </summary>
        /// <param name="commandManagerService">
        /// The command manager service that should be used by the view model.
        /// </param>
        public LocalViewModel(ICommandManagerService commandManagerService)
        {
            Assert.IsNotNull(commandManagerService, "commandManagerService");
            m_CommandManagerService = commandManagerService;
            m_LocalCommands = new List<ICommand>();
        }

        #region Implementation of IDisposable...
        /// <summary>
        /// True when it has been disposed.
        /// </summary>
        public bool IsDisposed
        {
            get { return m_IsDisposed; }
            private set { m_IsDisposed = value; }
        }
        #endregion

        /// <summary>
        /// Gets whether this local view model is currently in-context.
        /// </summary>
        public bool IsInContext
        {
            get { return m_IsInContext; }
            set
            {
                // Setting the same value again raises no notification and does not register or
                // unregister the commands a second time.
                if (m_IsInContext == value)
                {
                    return;
                }

                m_IsInContext = value;
                FirePropertyChanged(() => IsInContext);
                // Runs after the change notification, so listeners see the new state before the
                // commands are registered or unregistered.
                UpdateAllCommands(value);
            }
        }
        /// <summary>
        /// Marks this view model's context as the active one: it is in context and the states of
        /// its commands are requeried.
        /// </summary>
        public void MarkContextAsActive()
        {
            IsInContext = true;
            QueueRefresh();
        }

        internal void QueueRefresh()
        {
            m_CommandManagerService.QueueRefresh(m_LocalCommands);
        }

        internal T AddSimpleCommand<T>(T command)
            where T : ICommand
        {
            m_LocalCommands.Add(command);
            // A command added while out of context is only stored; it is registered later when
            // IsInContext becomes true.
            if (IsInContext)
            {
                UpdateCommand(command, IsInContext);
            }
            return command;
        }

        /// <summary>
        /// Removes the given commands.
        /// </summary>
        /// <param name="commands"> The commands that should be removed. </param>
        protected void RemoveCommands(IEnumerable<ICommand> commands)
        {
            foreach (var command in commands)
            {
                if (IsInContext)
                {
                    // Unregisters before removing from the list, so a command removed while in
                    // context does not stay registered with the service.
                    UpdateCommand(command, false);
                }
                m_LocalCommands.Remove(command);
            }
        }

        #region Private methods...
        private void UpdateAllCommands(bool isInContext)
        {
            // Iterates over a copy so that a register or unregister call that adds or removes
            // local commands does not invalidate the enumeration.
            foreach (var command in m_LocalCommands.ToList())
            {
                UpdateCommand(command, isInContext);
            }
        }

        private void UpdateCommand(ICommand command, bool isInContext)
        {
            if (isInContext)
            {
                m_CommandManagerService.RegisterCommand(command);
            }
            else
            {
                m_CommandManagerService.UnregisterCommand(command);
            }
        }
        #endregion

        #region Implementation of IDisposable...
        /// <summary>
        /// Dispose method.
        /// </summary>
        /// <param name="disposing"> true if called from <see cref="Dispose()" />, false otherwise. </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the explicit Dispose path reaches this; the class declares no finalizer,
                // and commands are unregistered from the service on disposal.
                IsInContext = false;
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Releases unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Set after Dispose(true), so an override sees IsDisposed as false while it runs.
            IsDisposed = true;
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }
        #endregion
    }
}
