/*
 * Sets the datalogger's minimum interval limits based on whether the fast-logging feature is
 * activated, which a lazily resolved feature security service reports. The explicit interface
 * methods go through protected virtual checks, so subclasses can change the answers for each panel
 * or storage setting.
 */
using Core.Api.Feature;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Datalogger.Features
{
    public class FastLoggingFeatureLogicServiceCF : IFastLoggingFeatureLogicService
    {
        /// <summary>
        /// Returned by GetPollGroupMinInterval whenever IsFastPollingAllowed answers true.
        /// </summary>
        private static readonly int MinFastPollingInterval = 25;

        /// <summary>
        /// Takes the security service lazily from the shared container, so nothing is resolved
        /// until IsFeatureActivated first reads Value.
        /// </summary>
        public FastLoggingFeatureLogicServiceCF()
            : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IFeatureSecurityService>()) {
        }

        public FastLoggingFeatureLogicServiceCF(ILazy<IFeatureSecurityService> featureSecurityService)
        {
            FeatureSecurityService = featureSecurityService;
        }

        /// <summary>
        /// The base version ignores both arguments and answers only from the activation check;
        /// overrides may use them.
        /// </summary>
        protected virtual bool IsFeatureAvailable(string panelName = null, bool checkStorageSetting = true)
        {
            return IsFeatureActivated;
        }

        protected virtual bool IsFastPollingAllowed(string panelName)
        {
            return true;
        }

        bool IFastLoggingFeatureLogicService.IsFeatureAvailable(string pnlName, bool checkStorageSetting)
        {
            return IsFeatureAvailable(pnlName, checkStorageSetting);
        }

        double IFastLoggingFeatureLogicService.GetMinLogInterval(string panelName)
        {
            if (!IsFeatureAvailable(panelName, true))
            {
                return 1.0;
            }

            return 0.05;
        }

        /// <summary>
        /// Fast polling is checked first, so the base class always returns 25; an override that
        /// returns false gives 100 when the feature is unavailable and 50 when it is.
        /// </summary>
        int IFastLoggingFeatureLogicService.GetPollGroupMinInterval(string panelName)
        {
            if (IsFastPollingAllowed(panelName))
            {
                return MinFastPollingInterval;
            }
            if (!IsFeatureAvailable(panelName, true))
            {
                return 100;
            }
            return 50;
        }

        protected bool IsFeatureActivated => FeatureSecurityService.Value.IsActivated<FastLoggingFeatureCF>();

        protected ILazy<IFeatureSecurityService> FeatureSecurityService { get; set; }
    }
}
