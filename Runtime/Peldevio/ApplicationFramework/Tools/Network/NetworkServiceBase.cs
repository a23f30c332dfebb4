namespace Peldevio.ApplicationFramework.Tools.Network
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Threading;
    using Common.Utilities;

    public abstract class NetworkServiceBase
    {
        public NetworkServiceBase()
        {
            this.m_DelayTimeout = 3000;
        }

        #region Event

        private EventHandler<EventArgs> m_NetworkChangeHandler;

        protected event EventHandler<EventArgs> NetworkChangeEvent
        {
            add
            {
                EventHandler<EventArgs> handler;
                EventHandler<EventArgs> oldHandler = this.m_NetworkChangeHandler;
                do
                {
                    handler = oldHandler;
                    EventHandler<EventArgs> newVal = handler + value;
                    oldHandler = Interlocked.CompareExchange(ref this.m_NetworkChangeHandler, newVal, oldHandler);
                }
                while (oldHandler != handler);
            }

            remove
            {
                EventHandler<EventArgs> handler;
                EventHandler<EventArgs> oldHandler = this.m_NetworkChangeHandler;
                do
                {
                    handler = oldHandler;
                    EventHandler<EventArgs> newVal = handler - value;
                    oldHandler = Interlocked.CompareExchange(ref this.m_NetworkChangeHandler, newVal, oldHandler);
                }
                while (oldHandler != handler);
            }
        }

        #endregion

        #region Members

        protected readonly object m_ObjectLock = new object();
        protected Timer m_NetworkDelayTimer;
        protected int m_DelayTimeout;
        protected IList<string> m_CurrentOperationalIpAddresses;

        #endregion

        #region Methods

        protected abstract IList<string> GetOperationalIpAddresses();

        /// <summary>
        /// Starts the timer associated with the network change event to allow
        /// all the IP addresses of available at startup.
        /// </summary>
        protected void StartDelayTimer(int delayTimeout)
        {
            if (this.m_NetworkDelayTimer != null)
            {
                this.m_NetworkDelayTimer.Dispose();
                this.m_NetworkDelayTimer = null;
            }

            this.m_NetworkDelayTimer = new Timer(this.OnDelayTimerCallback, null, delayTimeout, Timeout.Infinite);
        }

        /// <summary>
        /// Returns whether or not the specified address could be pinged within the specified timeout.
        /// </summary>
        /// <param name="address">The address to ping.</param>
        /// <param name="timeout">The timeout in milliseconds.</param>
        /// <returns>Whether or not the specified address could be pinged within the specified timeout.</returns>
        protected virtual bool Ping(string address, int timeout)
        {
            using (var ping = new Ping())
            {
                try
                {
                    if (ping.Send(address, timeout).Status == IPStatus.Success)
                    {
                        return true;
                    }
                }
                catch (Exception)
                { 
                }

                return false;
            }
        }

        #endregion

        /// <summary>
        /// Called once the timer delay from the network change event has fired.
        /// </summary>
        private void OnTimerCallback()
        {
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(this.OnTimerCallback);
                return;
            }

            if (this.m_NetworkDelayTimer != null)
            {
                this.m_NetworkDelayTimer.Dispose();
                this.m_NetworkDelayTimer = null;
            }

            if (this.AvailableOperationalIpAddressesChanged())
            {
                this.FireNetworkChangeEvent(new EventArgs());
            }
        }

        protected void FireNetworkChangeEvent(EventArgs e)
        {
            if (this.m_NetworkChangeHandler != null)
            {
                this.m_NetworkChangeHandler(this, e);
            }
        }

        /// <summary>
        /// Reads the IP addresses on all active interfaces, stores them as the current ones
        /// and returns whether they differ from the previously known addresses.
        /// </summary>
        /// <returns>Whether or not the operational IP addresses have changed.</returns>
        protected bool AvailableOperationalIpAddressesChanged()
        {
            var localOperationalIpAddresses = this.GetOperationalIpAddresses();
            var reconnectedAddresses = localOperationalIpAddresses.Where(IsAnewOperationalIpAddress).ToList();
            var previousCount = m_CurrentOperationalIpAddresses?.Count ?? 0;

            m_CurrentOperationalIpAddresses = localOperationalIpAddresses;
            return reconnectedAddresses.Count != localOperationalIpAddresses.Count || reconnectedAddresses.Count != previousCount;
        }

        /// <summary>
        /// Called if the network has changed within a specified amount of time.
        /// </summary>
        /// <param name="stateInfo">Unused.</param>
        protected void OnDelayTimerCallback(object stateInfo)
        {
            this.OnTimerCallback();
        }

        protected IList<string> CurrentOperationalIpAddresses
        {
            get
            {
                if (m_CurrentOperationalIpAddresses == null || !m_CurrentOperationalIpAddresses.Any())
                {
                    m_CurrentOperationalIpAddresses = GetOperationalIpAddresses();
                }

                return m_CurrentOperationalIpAddresses;
            }
        }

        bool IsAnewOperationalIpAddress(string ipAddress)
        {
            return m_CurrentOperationalIpAddresses.Contains(ipAddress);
        }
    }
}
