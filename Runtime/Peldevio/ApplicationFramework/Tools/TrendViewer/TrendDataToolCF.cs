/*
 * Publishes a TrendDataServiceCF as ITrendDataServiceCF and starts its caching once configuration
 * loading reaches its final stage. Init subscribes to the root component service's
 * ConfigurationLoading event. The handler reacts only to the Finalize state, starts caching, and
 * unsubscribes so caching is started at most once.
 */
using Core.Api.Service;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.TrendViewer
{
    public class TrendDataToolCF : ToolBase
    {
        #region Private Fields

        private TrendDataServiceCF m_TrendDataService;

        #endregion

        #region Construct / Destruct / Init

        /////////////////////////////////////////////////////////////////////////////
        public TrendDataToolCF()
        {
        }

        protected override void Init()
        {
            base.Init();
            Name = PropertyNames.TrendDataToolCF;

            // StartCaching must be called as soon as configuration is loaded
            ServiceContainerCF.GetService<IRootComponentService>().ConfigurationLoading +=
                OnConfigurationLoading;
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            // The service is created here, not in the constructor, and the loading handler uses
            // it, so this must have run before the Finalize notification arrives.
            m_TrendDataService = new TrendDataServiceCF();
            RegisterService<ITrendDataServiceCF>(m_TrendDataService);
        }

        #endregion

        #region OnConfigurationLoading

        /////////////////////////////////////////////////////////////////////////////
        private void OnConfigurationLoading(object sender,
                                            Core.Api.Event.EventArgs<ConfigurationLoadingState> e)
        {
            if (e.Message == ConfigurationLoadingState.Finalize)
            {
                m_TrendDataService.StartCaching();

                ServiceContainerCF.GetService<IRootComponentService>().ConfigurationLoading -=
                    OnConfigurationLoading;
            }
        }

        #endregion
    }
}
