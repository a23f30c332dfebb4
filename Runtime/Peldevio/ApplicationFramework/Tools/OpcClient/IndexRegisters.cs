/*
 * Keeps an owned list of index registers and pushes every register's value again once the root
 * component service reports that a non-blocking configuration load has completed. The handler is
 * attached in the constructor and detached in Dispose, so Dispose must be called to stop the list
 * receiving load events. Registers that have no controller yet are skipped by their own
 * RegisterValue.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	using System;
	using System.ComponentModel;
	using Peldevio.ApplicationFramework.Common.Collections;
    using Core.Api.Service;
    using Core.Component.Api;
    using Core.Component.Api.Instantiation;
    using Core.Api.Event;

    public class IndexRegisters : OwnedList<IndexRegister>, IDisposable
    {
        /// <summary>
        /// The service may be absent; the other constructor then makes no subscription.
        /// </summary>
        public IndexRegisters(IComponent owner) : this(owner, ServiceContainerCF.GetServiceSafe<IRootComponentService>())
        {
        }

        public IndexRegisters(IComponent owner, IRootComponentService rootComponentService) : base(owner)
        {
            this.rootComponentService = rootComponentService;
            if (this.rootComponentService != null)
            {
                this.rootComponentService.ConfigurationLoading += new EventHandler<EventArgs<ConfigurationLoadingState>>(this.RootComponentService_ConfigurationLoading);
            }
        }

        /// <summary>
        /// This hides the base Dispose with new, so it only runs when called through an
        /// IndexRegisters reference. Removing a freshly built delegate works because delegates with
        /// the same target and method compare equal.
        /// </summary>
        public new void Dispose()
        {
            if (this.rootComponentService != null)
            {
                this.rootComponentService.ConfigurationLoading -= new EventHandler<EventArgs<ConfigurationLoadingState>>(this.RootComponentService_ConfigurationLoading);
            }
        }

        private void RootComponentService_ConfigurationLoading(object sender, EventArgs<ConfigurationLoadingState> e)
        {
            // Every other loading state is ignored.
            if (e.Message != ConfigurationLoadingState.NonBlockingLoadCompleted)
            {
                return;
            }

            foreach (IndexRegister indexRegister in ((System.Collections.ObjectModel.Collection<IndexRegister>)this))
            {
                indexRegister.RegisterValue();
            }
        }

        private readonly IRootComponentService rootComponentService;

        // Index register numbers are 1-based (IndexRegister.NoneIndexNumber is 0, the import maps index i to register i + 1).
        public const short D0 = 1;
        /// <summary>
        /// For example, D3 is register number 4.
        /// </summary>
        public const short D1 = 2;
        public const short D2 = 3;
        public const short D3 = 4;
        public const short D4 = 5;
        public const short D5 = 6;
        public const short D6 = 7;
        public const short D7 = 8;
    }
}
