/*
 * Provides the network service, registered through the platform factory as the INetworkService
 * implementation. It lists the IPv4 addresses of active adapters and passes system address changes
 * to the base class's delay timer. The explicit INetworkService members forward to these protected
 * and base members.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Network
{
	[PlatformFactory(typeof(NetworkService), typeof(INetworkService))]
	[PlatformFactoryUsage(TargetPlatform.None)]
	public class NetworkService : NetworkServiceBase, INetworkService
	{
		public NetworkService()
		{
		}

		#region Implementation of NetworkServiceBase

		/// <summary>
		/// Keeps only adapters whose status is Up and only their IPv4 unicast addresses, as strings
		/// in adapter order; it returns an empty list when none qualify.
		/// </summary>
		protected override IList<string> GetOperationalIpAddresses()
		{
			NetworkInterface[] nets;
			var result = new List<string>();
			nets = NetworkInterface.GetAllNetworkInterfaces();
			for (var i = 0; i < nets.Length; i++)
			{
				var net = nets[i];
				if (net.OperationalStatus == OperationalStatus.Up)
					foreach (var ua in net.GetIPProperties().UnicastAddresses)
						if (ua.Address.AddressFamily == AddressFamily.InterNetwork)
							result.Add(ua.Address.ToString());
			}
			return result;
		}

		protected event EventHandler<EventArgs> OnNetworkChange
		{
			// Every add hooks the system event once more and every remove unhooks one hook, under
			// m_ObjectLock so concurrent subscriptions do not interleave.
			add
			{
				lock (m_ObjectLock)
				{
					NetworkChangeEvent += value;
					NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
				}
			}
			remove
			{
				lock (m_ObjectLock)
				{
					NetworkChangeEvent -= value;
					NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
				}
			}
		}

		private void OnNetworkAddressChanged(Object source, EventArgs args)
		{
			// Address changes go to the base class's delay timer rather than straight to
			// subscribers.
			StartDelayTimer(m_DelayTimeout);
		}

		#endregion

		protected void ShowIpSettings()
		{
		}
		void INetworkService.LegacyShowIpSettings()
		{
			ShowIpSettings();
		}

		bool INetworkService.Ping(string host, int timeout)
		{
			return Ping(host, timeout);
		}

		IList<string> INetworkService.GetCurrentOperationalIpAddresses()
		{
			return CurrentOperationalIpAddresses;
		}

		event EventHandler<EventArgs> INetworkService.OnNetworkChange
		{
			add { OnNetworkChange += value; }
			remove { OnNetworkChange -= value; }
		}
	}
}
