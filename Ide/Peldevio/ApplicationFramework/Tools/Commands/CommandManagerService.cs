/*
 * Keeps weak references to registered commands and asks them, on the dispatcher thread at
 * background priority, to raise their can-execute notification. Registering a command or calling
 * QueueRefresh adds entries to a pending list and schedules a background pass; any pass still
 * pending is aborted first, so rapid requests collapse into one pass. On each user-idle event of
 * the application service, RefreshCommandStates discards the pending list and notifies every live
 * registered command at once. Only commands implementing ICommandStateNotification with requery
 * enabled are notified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Commands
{
    /// <summary>
    /// Simple command manager service.
    /// </summary>
    public class CommandManagerService : ICommandManagerService
    {
        /* The Fields */
        private readonly List<WeakReference> _commands;
        /// <summary>
        /// Captured from the constructing thread, so scheduled passes run on that thread's
        /// dispatcher.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// The outstanding background pass, if any; each new request aborts it before scheduling a
        /// replacement.
        /// </summary>
        private DispatcherOperation _requeryCommandsOperation;
        /// <summary>
        /// Commands waiting for the next background pass; cleared once that pass has notified them.
        /// </summary>
        private readonly IList<WeakReference> _refreshCommands;

        /* The Constructors */
        public CommandManagerService()
        {
            _refreshCommands = new List<WeakReference>();
            _commands = new List<WeakReference>();
            _dispatcher = Dispatcher.CurrentDispatcher;

            // Plug into the application service so that we can do the command processing
            // during idle time.
            Core.Api.Service.ServiceContainerCF.GetServiceSafe<IApplicationService>().UserIdle += OnApplicationIdle;
        }

        /* The Event Handlers */
        private void OnApplicationIdle(object sender, EventArgs reason)
        {
            RefreshCommandStates();
        }

        /* The Methods */
        protected virtual void RegisterCommand(ICommand command)
        {
            // A weak reference means registration does not keep the command alive; collected
            // commands are pruned later.
            var reference = new WeakReference(command);

            AddRequeryNotification(reference);

            _commands.Add(reference);
        }

        protected virtual void UnregisterCommand(ICommand command)
        {
            // Matches by reference; entries whose target was already collected are left for
            // RefreshCommandStates to remove.
            _commands.RemoveAll(reference => reference.IsAlive && reference.Target == command);
        }

        protected virtual void RefreshCommandStates()
        {
            // The immediate pass below replaces any queued background pass, so that pass is
            // cancelled and its pending list dropped.
            if (_requeryCommandsOperation != null && _requeryCommandsOperation.Status != DispatcherOperationStatus.Completed)
                _requeryCommandsOperation.Abort();

            _refreshCommands.Clear();
            var notificationCommands = new ICommand[_commands.Count];
            var index = 0;

            // Walks backwards so RemoveAt does not shift entries not yet visited; with A, B, C
            // registered and B collected, the array becomes [C, A, null].
            for (int i = _commands.Count - 1; i >= 0; i--)
            {
                var registeredCommand = _commands[i].Target as ICommand;

                if (registeredCommand == null)
                {
                    _commands.RemoveAt(i);
                    continue;
                }

                notificationCommands[index] = registeredCommand;
                index++;
            }

            // Slots left empty by removed entries stay null and are skipped by the OfType filter.
            NotifyCommandsRequery(notificationCommands);
        }

        protected virtual void QueueRefresh(IList<ICommand> commands)
        {
            if (_requeryCommandsOperation != null && _requeryCommandsOperation.Status != DispatcherOperationStatus.Completed)
                _requeryCommandsOperation.Abort();

            foreach (var command in commands)
            {
                var reference = new WeakReference(command);
                _refreshCommands.Add(reference);
            }

            RequeryCommands();
        }

        private void AddRequeryNotification(WeakReference reference)
        {
            if (_requeryCommandsOperation != null && _requeryCommandsOperation.Status != DispatcherOperationStatus.Completed)
                _requeryCommandsOperation.Abort();

            // Aborting keeps earlier entries in the list, so the rescheduled pass covers them
            // together with this one.
            _refreshCommands.Add(reference);
            RequeryCommands();
        }

        private void RequeryCommands()
        {
            _requeryCommandsOperation = _dispatcher.BeginInvoke(new System.Action(OnRequeryCommands), DispatcherPriority.Background);
        }

        private void OnRequeryCommands()
        {
            // Targets collected since they were queued read as null and are filtered out by
            // OfType.
            var activeCommands = _refreshCommands
                .Select(x => x.Target)
                .OfType<ICommand>()
                .ToList();

            NotifyCommandsRequery(activeCommands);
            // Cleared after notifying, so the next scheduled pass covers only requests made after
            // this one.
            _refreshCommands.Clear();
        }

        private static void NotifyCommandsRequery(IEnumerable<ICommand> activeCommands)
        {
            foreach (var command in activeCommands.OfType<ICommandStateNotification>())
            {
                if (!command.IsCanExecuteRequeryEnabled)
                    continue;

                command.NotifyCanExecuteChanged();
            }
        }

        /* The ICommandManagerService Methods */
        void ICommandManagerService.RegisterCommand(ICommand command)
        {
            RegisterCommand(command);
        }

        void ICommandManagerService.UnregisterCommand(ICommand command)
        {
            UnregisterCommand(command);
        }

        void ICommandManagerService.RefreshCommandStates()
        {
            RefreshCommandStates();
        }

        void ICommandManagerService.QueueRefresh(IList<ICommand> commands)
        {
            QueueRefresh(commands);
        }
    }
}
