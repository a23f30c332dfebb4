/*
 * Registers one MessageBoxServiceCF as the message box service and hands that same instance to the
 * error reporter and the simulation-mode suppression notifier services.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ErrorReporter;
using Peldevio.ApplicationFramework.Tools.Services;

namespace Peldevio.ApplicationFramework.Tools.Messagebox
{
    /// <summary>
    /// Defines the <see cref="MessageBoxToolCF"/> class
    /// </summary>
    public class MessageBoxToolCF : ToolBase
    {
        #region Protected Methods

        /// <summary>
        /// The Init
        /// </summary>
        protected override void Init()
        {
            base.Init();
            // Uses the runtime type name, so a subclass of this tool is named after its own class
            // rather than MessageBoxToolCF.
            Name = GetType().Name;
        }

        /// <summary>
        /// The RegisterServices
        /// </summary>
        protected override void RegisterServices()
        {
            // Only one instance is created, so every service registered below shares it.
            MessageBoxServiceCF messageBoxService = new MessageBoxServiceCF();

            RegisterService<IMessageBoxServiceCF>(messageBoxService);
            RegisterService<IErrorReporterService>(new ErrorReporterService(messageBoxService)); //Always after the MessageBoxService register!

            // Receives the same instance as the error reporter.
            RegisterService<ISimulationModeSuppressionNotifyService>(new SimulationModeSuppressionNotifyService(messageBoxService));
            base.RegisterServices();
        }

        #endregion Protected Methods
    }
}
