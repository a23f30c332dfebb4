/*
 * Builds and hands out alarm clients by component id, reading them from Service.config in the
 * startup folder once the root component service reports that instantiation has finished. Each
 * Client element becomes either a local AlarmClient or a RemoteAlarmClient. Clients are shared per
 * IP address text, so several component ids can map to one instance. GetClient only finds ids
 * after that configuration pass has run, and Dispose releases each shared client once before
 * emptying both maps.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml.Linq;
using log4net;
using Peldevio.ApplicationFramework.Tools.Alarm.Remoting;
using Core.Api.Event;
using Core.Component.Api.Instantiation;
using Core.Api.Service;
using Core.Api.Utilities;
using System.IO;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
	public class AlarmClientService : IAlarmClientService, IDisposable
	{
		private readonly ILazy<IRootComponentService> _RootComponentService;

		/// <summary>
		/// Clients keyed by the IPAddress text, or by an empty string when it is absent; rebuilt on
		/// each configuration pass and null until the first one.
		/// </summary>
		private Dictionary<string, IAlarmClient> _ClientConnections;

		/// <summary>
		/// Component id to client; several ids can point at the same entry of _ClientConnections.
		/// </summary>
		private readonly Dictionary<string, IAlarmClient> _ClientAssociation;

		private static readonly ILog m_Logger = LogManager.GetLogger(typeof(AlarmClientService));

		public AlarmClientService() : this(ServiceContainerCF.GetServiceLazy<IRootComponentService>())
		{
		}

		public AlarmClientService(ILazy<IRootComponentService> rootComponentService)
		{
			_RootComponentService = rootComponentService;
			_ClientAssociation = new Dictionary<string, IAlarmClient>();
			// Initialize is virtual and runs from this constructor, so an override runs before a
			// derived class's constructor body.
			Initialize();
		}

		protected virtual void Initialize()
		{
			_RootComponentService.Value.ConfigurationLoading += InstantiationFinished;
		}

		private void InstantiationFinished(object sender, EventArgs<ConfigurationLoadingState> e)
		{
			if (e.Message == ConfigurationLoadingState.InstantiationFinished)
			{
				CreateClientConnections();
			}
		}

		private void CreateClientConnections()
		{
			_ClientConnections = new Dictionary<string, IAlarmClient>();
			// Load throws if the file is missing or not well-formed XML, and the exception escapes
			// this event handler.
			XDocument val = XDocument.Load(Path.Combine(PeldevioApplication.StartupPath, "Service.config"));
			foreach (XElement item in val.Descendants((XName)"Client"))
			{
				XAttribute val2 = item.Attribute((XName)"ComponentId");
				if (val2 == null || string.IsNullOrEmpty(val2.Value))
				{
					m_Logger.WarnFormat("Component Id is missing for the client configuration '{0}'", Array.Empty<object>());
				}
				else
				{
					XAttribute val3 = item.Attribute((XName)"IPAddress");
					// A missing or empty IPAddress, or one matching an address of this host, makes
					// a local client with maximum 0; local entries with the same key share one
					// AlarmClient.
					if (val3 == null || IsLocalComputer(val3.Value))
					{
						AddToClientDictionary(val2.Value, val3?.Value ?? string.Empty, 0, () => new AlarmClient(StringResolver.Resolve("", 62631)));
					}
					else
					{
						XAttribute val5 = item.Attribute((XName)"MaximumAlarmEvents");
						// A remote client needs MaximumAlarmEvents; without it the entry is logged
						// and skipped.
						if (val5 == null || string.IsNullOrEmpty(val5.Value))
						{
							m_Logger.WarnFormat("IP address is null or empty for the client configuration '{0}'", (object)val3.Value);
						}
						else
						{
							int num = 0;
							XAttribute val6 = item.Attribute((XName)"ClientPort");
							if (val6 != null && !string.IsNullOrEmpty(val6.Value))
							{
								// ClientPort is optional and defaults to 0; int.Parse throws
								// FormatException on non-numeric text, which stops the whole loop.
								num = int.Parse(val6.Value);
							}
							int maxAlarmEvents = int.Parse(val5.Value);
							// The key is the address alone, so a later Client with the same
							// address but another port reuses the first client; the factory runs
							// only for a new address.
							AddToClientDictionary(val2.Value, val3.Value, maxAlarmEvents, delegate
							{
								int port = num;
								PeldevioSyncClient val7 = new PeldevioSyncClient();
								return new RemoteAlarmClient(val3.Value, port, maxAlarmEvents, (IPeldevioSyncClient)val7);
							});
						}
					}
				}
			}
		}

		private bool IsLocalComputer(string endPoint)
		{
			if (string.IsNullOrEmpty(endPoint))
			{
				return true;
			}
			// Matches this host's resolved addresses by exact string, so a host name or loopback
			// text counts as local only if it appears verbatim in that list.
			IPAddress[] addressList = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
			foreach (IPAddress iPAddress in addressList)
			{
				if (iPAddress.ToString() == endPoint)
				{
					return true;
				}
			}
			return false;
		}

		private void AddToClientDictionary(string componentId, string ipAddress, int newMaxAlarms, Func<IAlarmClient> clientFunc)
		{
			if (_ClientConnections.TryGetValue(ipAddress, out var value))
			{
				UpdateMaximumAlarmCount(newMaxAlarms, value);
			}
			else
			{
				value = clientFunc();
				_ClientConnections.Add(ipAddress, value);
			}
			// Dictionary.Add throws ArgumentException when a component id repeats, also across
			// passes, since this map is not cleared before one.
			_ClientAssociation.Add(componentId, value);
		}

		private void UpdateMaximumAlarmCount(int newMaxAlarmEvents, IAlarmClient existingClient)
		{
			IRemoteAlarmClient val = existingClient as IRemoteAlarmClient;
			if (val != null && newMaxAlarmEvents > val.MaximumAlarmEvents)
			{
				val.MaximumAlarmEvents = newMaxAlarmEvents;
			}
		}

		protected virtual IAlarmClient GetClient(string clientId)
		{
			// Throws KeyNotFoundException for an unknown id, including any call made before the
			// configuration pass.
			return _ClientAssociation[clientId];
		}

		protected virtual void Dispose()
		{
			// Iterating connections rather than associations disposes each shared client exactly
			// once.
			foreach (IAlarmClient value in _ClientConnections.Values)
			{
				value.DisposeDisposable();
			}
			_ClientAssociation.Clear();
			_ClientConnections.Clear();
		}

		IAlarmClient IAlarmClientService.GetClient(string clientId)
		{
			return GetClient(clientId);
		}

		void IDisposable.Dispose()
		{
			Dispose();
		}
	}
}
