/*
 * Opens the system settings through OS3Integration, starting at the page whose name is passed in,
 * unless a simulation mode notify service reports simulation mode. That service is held as a lazy
 * handle and read only when Show runs.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.OS3;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Services;

namespace Peldevio.ApplicationFramework.Tools.SystemSettingsTool
{
    public class SystemSettingsServiceCF : ISystemSettingsService
    {
        private readonly ILazy<ISimulationModeSuppressionNotifyService>
            _simulationModeSuppressionNotifyService;

        /// <summary>
        /// The default constructor takes the lazy handle from ServiceContainerCF; the second
        /// constructor lets callers supply their own handle instead.
        /// </summary>
        public SystemSettingsServiceCF() :
            this(ServiceContainerCF.GetServiceLazy<ISimulationModeSuppressionNotifyService>())
        {
        }

        public SystemSettingsServiceCF(ILazy<ISimulationModeSuppressionNotifyService> simulationModeSuppressionNotifyService)
        {
            _simulationModeSuppressionNotifyService = simulationModeSuppressionNotifyService;
        }

        void ISystemSettingsService.Show(string initialPageName)
        {
            // The lazy handle is read here on every call; in simulation mode Show returns without
            // showing anything.
            if (_simulationModeSuppressionNotifyService.Value.IsInSimulationMode())
                return;

            Peldevio.ApplicationFramework.Common.OS3.OS3Integration.ShowSystemSettings(initialPageName, null);
        }
    }
}
