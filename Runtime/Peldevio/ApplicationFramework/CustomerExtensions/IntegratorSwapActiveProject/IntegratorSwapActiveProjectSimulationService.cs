/*
 * Stands in for the swap service when the platform factory picks simulation usage. Both actions
 * only show the NotAvailableInSimulationMode message and do no registry, file or process work.
 */
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSwapActiveProjectCF;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSwapActiveProjectCF.Resources;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSwapActiveProject
{
    /// <summary>
    /// Generic simulation service for IntegratorSwapActiveProject
    /// </summary>
    [PlatformFactory(typeof(IntegratorSwapActiveProjectSimulationService), typeof(IIntegratorSwapActiveProjectActions))]
    [PlatformFactorySimulationUsage]
    public sealed class IntegratorSwapActiveProjectSimulationService : IIntegratorSwapActiveProjectActions
    {
        private readonly ILazy<IMessageBoxServiceCF> m_MessageBoxService;

        /// <summary>
        /// Constructs a new instance of the <see cref="IntegratorSwapActiveProjectSimulationService"/>
        /// </summary>
        public IntegratorSwapActiveProjectSimulationService() : this(ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>())
        {
        }

        /// <summary>
        /// The message box service is resolved lazily, so it is fetched from the container only
        /// when an action first reads Value.
        /// </summary>
        private IntegratorSwapActiveProjectSimulationService(ILazy<IMessageBoxServiceCF> messageBoxService)
        {
            m_MessageBoxService = messageBoxService;
        }

        /// <inheritdoc />
        public void RunTemplateProject()
        {
            // Nothing is started and the process does not exit, so the application keeps running
            // after the message.
            m_MessageBoxService.Value.Show(IntegratorSwapActiveProjectTexts.NotAvailableInSimulationMode);
        }

        /// <inheritdoc />
        public void RunExtensionProject()
        {
            m_MessageBoxService.Value.Show(IntegratorSwapActiveProjectTexts.NotAvailableInSimulationMode);
        }
    }
}
