/*
 * Tracks OPC UA data items by integer cookie and passes value changes from the client on to
 * listeners. A client value change goes through OnValueChange, which drops it unless the client is
 * active and connected and the connection id matches. If any item is marked offline, those entries
 * are removed first. The remaining values are written into the data items under
 * DataItemsDictionaryLock, and then raised. Activation moves cookies between the active and
 * pending maps under connectionLock, and keeps subscription settings only for active items.
 * SubscribeEvents and UnsubscribeEvents attach and detach the same three handlers, so they need to
 * be paired, or handlers run twice.
 */
using Core.Api.DataSource;
using Core.Api.Service;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using System;
using System.Collections.Generic;
using System.Linq;
using DataSource = Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
	/// <summary>
	/// OPC data source that uses an OPC UA client to communicate with an OPC server.
	/// </summary>
	public partial class DataSourceOpcUa : DataSourceOpcBase, IDataSourceOpcUa
	{
		#region methods

		/// <summary>
		/// Reads each item's OPC quality and raises a value change for <paramref name="values"/>.
		/// </summary>
		private bool ReadItemQualities(int[] cookies, object[] values)
		{
			// The qualities array lines up with cookies by index. It is filled under the lock, and
			// the event is raised after the lock is released.
			var qualities = new short[cookies.Length];

			lock (DataItemsDictionaryLock)
			{
				for (var i = 0; i < cookies.Length; i++)
				{
					var dataItem = DataItemsDictionary[cookies[i]];
					qualities[i] = DataItem.OpcQualityFromDataItemQuality(dataItem.Quality);
				}
			}

			// The values are passed through unchanged; only the qualities come from the current
			// item state. The method always returns true.
			RaiseValuesChange(values, cookies, qualities);
			return true;
		}

		/// <summary>
		/// Converts the values in place. cookies must be at least as long as values. Values whose
		/// data type is unknown are left as they are.
		/// </summary>
		private void ConvertValuesToDataType(int[] cookies, object[] values)
		{
			for (var i = 0; i < values.Length; ++i)
			{
				var dataType = GetDataType(cookies[i]);

				if (dataType != DataSource.BEDATATYPE.BEDATATYPE_UNKNOWN)
				{
					values[i] = BEDATATYPEConverter.ConvertValueByBEDATATYPE(values[i], dataType);
				}
			}
		}

		private void SubscribeEvents()
		{
			DaClient.ValueChange += OnValueChange;
			ServiceContainerCF.GetService<IRootComponentService>().ConfigurationLoading += OnConfigurationLoading;
			DaClient.ServerInfo += OnOpcUaDaClientServiceServerInfo;
		}

		private void UnsubscribeEvents()
		{
			DaClient.ValueChange -= OnValueChange;
			ServiceContainerCF.GetService<IRootComponentService>().ConfigurationLoading -= OnConfigurationLoading;
			DaClient.ServerInfo -= OnOpcUaDaClientServiceServerInfo;
		}

		private void OnConfigurationLoading(object sender, Core.Api.Event.EventArgs<ConfigurationLoadingState> eventArgs)
		{
			// No other loading state changes the flag, and nothing here resets it to false.
			if (eventArgs.Message == ConfigurationLoadingState.PersistableInitializationCompleted)
			{
				isConfigurationLoaded = true;
			}
		}

		private void ResetSession()
		{
			UnconnectedDataItems = null;
		}

		private bool ContainsCookie(int cookie)
		{
			lock (registryLock)
			{
				return latestValues.ContainsKey(cookie);
			}
		}

		private void ClearItemCaches()
		{
			lock (connectionLock)
			{
				// Uses the same lock as SetItemActive, so clearing can't interleave with an
				// activation.
				activeItems.Clear();
				pendingItems.Clear();
				subscriptionSettings.Clear();
			}
		}

		private void MarkItemsUnavailable()
		{
			UpdateDataItems(DataQuality.Bad, 0);
		}

		private OpcUaAddressDescriptors BuildAddressDescriptors()
		{
			var itemCount = DataItems.Count;

			var addressDescriptors = new OpcUaAddressDescriptor[itemCount];
			var result = new OpcUaAddressDescriptors(addressDescriptors);

			for (var i = 0; i < itemCount; ++i)
			{
				// An item with a null or empty ItemID gets a null slot, so descriptor indices stay
				// aligned with DataItems.
				addressDescriptors[i] = string.IsNullOrEmpty(DataItems[i].ItemID)
					? null
					: nodeNameResolver.GetAddressDescriptorRuntime(DataItems[i].ItemID, OpcUaNodeNameResolver.NamespaceRepresentation.NamespaceUri);
			}

			return result;
		}

		private void SetItemActive(DataSource.BEACTIVETYPE activeType, int cookie, OpcUaDataItem opcUaDataItem)
		{
			lock (connectionLock)
			{
				if (activeType == DataSource.BEACTIVETYPE.BEACTIVETYPE_ACTIVE)
				{
					// Returning early when the item is already active keeps the cookie from being
					// added a second time to activeItems and subscriptionSettings.
					if (activeItems.ContainsKey(cookie))
					{
						// so lets just return, since no state changes are required.
						return;
					}

					pendingItems.Remove(cookie);

					activeItems.Add(cookie, opcUaDataItem);
					// The item's UpdateRate becomes the sampling rate, for example 500 becomes
					// 500.0.
					var samplingRate = Convert.ToDouble(opcUaDataItem.UpdateRate);
					var settings = new OpcUaSubscriptionSettings(samplingRate, SamplingInterval, QueueSize);
					subscriptionSettings.Add(cookie, settings);
				}
				else
				{
					// Every non-active type takes this branch. A cookie found in neither map still
					// ends up in pendingItems.
					if (pendingItems.ContainsKey(cookie))
					{
						// so lets just return, since no state changes are required.
						return;
					}

					activeItems.Remove(cookie);

					subscriptionSettings.Remove(cookie);
					pendingItems.Add(cookie, opcUaDataItem);
				}
			}
		}

		private void SetItemOffline(int cookie, bool isOffline)
		{
			// Unknown cookies are ignored.
			if (!dataItems.TryGetValue(cookie, out var dataItem))
			{
				return;
			}

			dataItem.IsOffline = isOffline;

			// Setting an item offline just raises the flag. Bringing one back online rescans all
			// items, so the flag clears only when none are offline.
			if (isOffline)
			{
				hasOfflineItems = true;
			}
			else
			{
				hasOfflineItems = Enumerable.Any(dataItems.Values, item => item.IsOffline);
			}
		}

		private void OnValueChange(object sender, OpcUaDataChangeEventArgs dataChange)
		{
			if (!isClientActive || !isClientConnected)
			{
				return;
			}

			// filter on session id
			if (dataChange.ClientConnectionId != clientConnectionId)
			{
				// Do not log, as the message may be too frequent.
				return;
			}

			// Filtering costs a rebuild of the arrays, so it runs only when at least one item is
			// offline. A batch left empty is not raised.
			if (hasOfflineItems)
			{
				FilterOfflineItems(ref dataChange);

				if (dataChange.Cookies.Length == 0)
				{
					return;
				}
			}

			UpdateDataItemValues(dataChange);
			RaiseValuesChange(dataChange.Values, dataChange.Cookies, dataChange.Qualities);
		}

		/// <summary>
		/// Rebuilds the three parallel arrays in the same order, keeping only entries whose cookie
		/// is not offline. For example, cookies [1,2,3] with 2 offline become [1,3], along with the
		/// matching values and qualities.
		/// </summary>
		private void FilterOfflineItems(ref OpcUaDataChangeEventArgs dataChange)
		{
			var cookieCount = dataChange.Cookies.Length;

			var onlineItemCookies = new List<int>(cookieCount);
			var onlineItemValues = new List<object>(cookieCount);
			var onlineItemQualities = new List<short>(cookieCount);

			for (var i = 0; i < dataChange.Cookies.Length; i++)
			{
				var cookie = dataChange.Cookies[i];
				if (GetOffline(cookie))
				{
					continue;
				}

				onlineItemCookies.Add(cookie);
				onlineItemValues.Add(dataChange.Values[i]);
				onlineItemQualities.Add(dataChange.Qualities[i]);
			}

			dataChange.Cookies = onlineItemCookies.ToArray();
			dataChange.Values = onlineItemValues.ToArray();
			dataChange.Qualities = onlineItemQualities.ToArray();
		}

		private void UpdateDataItemValues(OpcUaDataChangeEventArgs dataChange)
		{
			var itemCount = dataChange.Cookies.Count();

			// The whole batch is written under one lock, so other code that takes this lock never
			// sees it half applied.
			lock (DataItemsDictionaryLock)
			{
				for (var i = 0; i < itemCount; ++i)
				{
					UpdateItemValue(dataChange.Cookies[i], dataChange.Values[i], dataChange.Qualities[i]);
				}
			}
		}

		/// <summary>
		/// Each input entry lands in exactly one output pair, online or offline, and keeps its
		/// relative order.
		/// </summary>
		private void SplitOnlineOffline(int[] cookies, object[] values, out int[] onlineItemCookies, out object[] onlineItemValues, out int[] offlineItemCookies, out object[] offlineItemValues)
		{
			var cookieCount = cookies.Length;

			var onlineItemCookiesList = new List<int>(cookieCount);
			var onlineItemValuesList = new List<object>(cookieCount);
			var offlineItemCookiesList = new List<int>(cookieCount);
			var offlineItemValuesList = new List<object>(cookieCount);

			for (var i = 0; i < cookies.Length; i++)
			{
				if (GetOffline(cookies[i]))
				{
					offlineItemCookiesList.Add(cookies[i]);
					offlineItemValuesList.Add(values[i]);
				}
				else
				{
					onlineItemCookiesList.Add(cookies[i]);
					onlineItemValuesList.Add(values[i]);
				}
			}

			onlineItemCookies = onlineItemCookiesList.ToArray();
			offlineItemCookies = offlineItemCookiesList.ToArray();
			onlineItemValues = onlineItemValuesList.ToArray();
			offlineItemValues = offlineItemValuesList.ToArray();
		}

		private int[] GetOnlineCookies(int[] itemCookies)
		{
			// Keeps the cookies for which IsOnline returns true, in their original order.
			return itemCookies.Where(IsOnline).ToArray();
		}
		#endregion
	}
}
