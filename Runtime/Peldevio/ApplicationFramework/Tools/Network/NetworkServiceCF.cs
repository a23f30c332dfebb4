/*
 * Supplies the IPv4 addresses of active network interfaces and reports when they change.
 * Subscribing to OnNetworkChange also hooks the system NetworkAddressChanged event. Each system
 * notification restarts the base delay timer, and when that timer fires the base compares a fresh
 * address list with the stored one and raises the handlers only if they differ. Ping and the
 * current-address query forward to the base class.
 */
namespace Peldevio.ApplicationFramework.Tools.Network
{
    using System;
    using System.Collections.Generic;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using Core.Api.DI.PlatformFactory;
    using Interfaces;

    [PlatformFactoryAttribute(typeof(NetworkServiceCF), typeof(INetworkService))]
    [PlatformFactoryUsage(Core.Api.Platform.TargetPlatform.CF, CpuArchitecture.Any)]
    public class NetworkServiceCF : NetworkServiceBase, INetworkService
    {
        public NetworkServiceCF() : base()
        {
            
        }

        #region NetworkServiceBase member

        /// <summary>
        /// Only interfaces whose status is Up contribute, and of those only InterNetwork (IPv4)
        /// unicast addresses, as strings; an address found on two interfaces appears twice, and no
        /// active interface gives an empty list.
        /// </summary>
        protected override IList<string> GetOperationalIpAddresses()
        {
            var ipAddressesList = new List<string>();
            var nics = NetworkInterface.GetAllNetworkInterfaces();

            for (int i = 0; i < nics.Length; i++)
            {
                var networkInterface = nics[i];
                if (networkInterface.OperationalStatus == OperationalStatus.Up)
                {
                    foreach (var ipAddress in networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (ipAddress.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            ipAddressesList.Add(ipAddress.Address.ToString());
                        }
                    }
                }
            }

            return ipAddressesList;
        }

        /// <summary>
        /// Each add attaches another system subscription, so with two handlers one address change
        /// calls OnNetworkChangeCallback twice; the second call only restarts the timer, leaving a
        /// single delayed check.
        /// </summary>
        protected event EventHandler<EventArgs> OnNetworkChange
        {
            add
            {
                lock (this.m_ObjectLock)
                {
                    this.NetworkChangeEvent += value;
                    NetworkChange.NetworkAddressChanged += this.OnNetworkChangeCallback;
                }
            }

            remove
            {
                lock (this.m_ObjectLock)
                {
                    NetworkChange.NetworkAddressChanged -= this.OnNetworkChangeCallback;
                    this.NetworkChangeEvent -= value;
                }
            }
        }

        #endregion

        #region Network Changed

        /// <summary>
        /// A burst of changes within m_DelayTimeout (3000 ms from the base constructor) keeps
        /// replacing the timer, so the addresses are compared once, that long after the last
        /// change.
        /// </summary>
        private void OnNetworkChangeCallback(object sender, EventArgs e)
        {
            this.StartDelayTimer(this.m_DelayTimeout);
        }

        #endregion

        #region Utility

        protected void ShowIpSettings()
        {
        }

        #endregion

        #region Implementation of INetworkService

        [Obsolete]
        void INetworkService.LegacyShowIpSettings()
        {
            throw new NotSupportedException();
        }

        bool INetworkService.Ping(string address, int timeout)
        {
            return Ping(address, timeout);
        }

        IList<string> INetworkService.GetCurrentOperationalIpAddresses()
        {
            return this.CurrentOperationalIpAddresses;
        }

        event EventHandler<EventArgs> INetworkService.OnNetworkChange
        {
            add  { OnNetworkChange += value; }
            remove { OnNetworkChange -= value; }
        }

        #endregion
    }
}
