/*
 * When the command line carries the "-silentmode" switch, the IDE's message box and information
 * progress services in the shared service container are swapped for silent implementations that
 * show no dialogs or progress bars. The tool is declared as dependent upon CommandLineTool, and it
 * only fetches the command line service lazily in its constructor.
 */
namespace Peldevio.ApplicationFramework.Tools.SilentMode
{
    using Core.Api.DI;
    using Core.Api.Service;
    using Core.Api.Tools;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Common.Tools;
    using Peldevio.ApplicationFramework.Tools.CommandLine;

    [PeldevioTool]
    [DependentUpon(typeof(CommandLineTool))]
    internal sealed class SilentMessageBoxToolIde : ToolBaseIde
    {
        /// <summary>
        /// Field for commandline service interface
        /// </summary>
        private readonly ILazy<ICommandLineService> _commandLineService;

        public SilentMessageBoxToolIde()
        {
            this._commandLineService = GetServiceLazy<ICommandLineService>();
        }

        protected override void Init()
        {
            base.Init();

            // The lazy value is first read here, so the command line service must be resolvable
            // when Init runs; without the switch, the registered services are left untouched.
            if (this._commandLineService.Value.CheckSwitch("-silentmode"))
            {
                this.InitSilentModeServices();
            }
        }

        /// <summary>
        /// Initializes all necessary silent-mode objects.
        /// </summary>
        private void InitSilentModeServices()
        {
            this.InitMessageBoxService();
            this.InitInformationProgressService();
        }

        /// <summary>
        /// Initializes the message box service.
        /// </summary>
        private void InitMessageBoxService()
        {
            var silentMessageBoxService = new SilentMessageBoxService();

            // A single instance is registered under all three message box interfaces, so callers
            // of any of them share one object and its event subscriptions.
            ServiceContainerCF.Instance.ReplaceService(
                typeof(IMessageBoxService), silentMessageBoxService);

            ServiceContainerCF.Instance.ReplaceService(
                typeof(IMessageBoxServiceIde), silentMessageBoxService);

            ServiceContainerCF.Instance.ReplaceService(
                typeof(IMessageBoxServiceCF), silentMessageBoxService);
        }

        /// <summary>
        /// Initializes the silent-mode information progress service.
        /// </summary>
        private void InitInformationProgressService()
        {
            var silentInformationProgressService = new SilentInformationProgressService();
            // Tasks begun through this instance are kept in its own list, so its task count and
            // current task stay within this one object.
            ServiceContainerCF.Instance.ReplaceService(
                typeof(IInformationProgressService), silentInformationProgressService);
        }
    }
}
