/*
 * Routes an async command's enabled state and its execution through the global command service,
 * which is resolved from the service container on each call. If that service is absent, the
 * command reports disabled and executing does nothing. Construction can also register the command
 * with the command manager service for automatic re-query.
 */
using System.Threading.Tasks;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Commands
{
    public class GlobalCommandAsync : CommandBaseAsync
    {
        /// <summary>
        /// Initializes an instance of <see cref="GlobalCommandAsync" />.
        /// </summary>
        /// <param name="isAutomaticRequeryEnabled">
        /// If true then will automatically re-query the command state after command execution.
        /// </param>
        public GlobalCommandAsync(bool isAutomaticRequeryEnabled = true)
        {
            // Passing false skips registration, so the command manager never re-queries this
            // command's state.
            if (!isAutomaticRequeryEnabled)
            {
                return;
            }

            var commandManager = ServiceContainerCF.GetServiceSafe<ICommandManagerService>();
            if (commandManager != null)
            {
                commandManager.RegisterCommand(this);
            }
        }

        /// <inheritdoc />
        protected override bool CanExecute(object parameter)
        {
            var globalCommandService = ServiceContainerCF.GetServiceSafe<IGlobalCommandService>();
            if (globalCommandService == null)
            {
                return false;
            }

            // The out value the service produces is discarded; only the boolean answer decides the
            // state.
            return globalCommandService.CanExecute<object>(this, parameter, out _);
        }

        /// <inheritdoc />
        public override async Task ExecuteAsync(object parameter)
        {
            var globalCommandService = ServiceContainerCF.GetServiceSafe<IGlobalCommandService>();
            if (globalCommandService != null)
            {
                await globalCommandService.ExecuteAsync(this, parameter);
            }
        }

        /// <inheritdoc />
        protected override bool IsCanExecuteRequeryEnabled
        {
            get { return true; }
        }
    }
}
