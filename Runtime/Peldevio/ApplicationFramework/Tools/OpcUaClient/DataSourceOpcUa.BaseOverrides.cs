/*
 * Overrides the base data-source hooks for an OPC UA client that keeps its items in dataItems,
 * keyed by server cookie. Queries for type, active state, quality and value are answered from that
 * dictionary. Offline or active changes are applied to the items and then followed by a controller
 * reconnect. Batched writes collect in pendingValues until the commit moves them into _inWrite and
 * writes to the device, with connectionState going from Inactive to Active to InBatch. Connecting
 * starts a wait timer whose callback resets the session and calls ConnectAsync, and it starts the
 * reconnect timer when the result is not success-like or an exception is thrown.
 */
using Core.Api.DataSource;
using Core.Api.Lifecycle;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Peldevio.ApplicationFramework.Interfaces.OpcUaCommon;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Net;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
	public partial class DataSourceOpcUa : DataSourceOpcBase, IDataSourceOpcUa, IDataSourceOpc, IStoppable, IDataItemDataSource, IWriteQueueDataSourceAsync, IWriteQueueDataSource
	{
		/// <summary>
		/// Replaces every data item on the client service with these descriptors, waiting up to
		/// DefaultTimeoutMs, then reads their data types. The flag is true only when each type is
		/// one of the listed integer, real, bool, string or date types. An empty type array passes,
		/// because All is true on an empty sequence.
		/// </summary>
		protected virtual async Task<(bool, int[], BEDATATYPE[])> TryGetCookiesAndDataTypesAsync(OpcUaAddressDescriptors addresses)
		{
			var (_, cookies, _) = await daClientService.ReplaceAllDataItemsAsync(clientConnectionId, addresses.Descriptors)
				.WithCancellation(DefaultTimeoutMs);
			// Null arrays from the service become empty arrays, so callers never get null.
			cookies = cookies ?? new int[] { };
			daClientService.GetBeDataTypes(clientConnectionId, cookies, out BEDATATYPE[] dataTypes);
			dataTypes = dataTypes ?? new BEDATATYPE[] { };

			// validate optimize requirements
			if (!dataTypes.All(dataType => new[] { BEDATATYPE.VT_UI1, BEDATATYPE.VT_I1, BEDATATYPE.VT_UI2, BEDATATYPE.VT_I2, BEDATATYPE.VT_UI4, BEDATATYPE.VT_I4,
														BEDATATYPE.VT_UI8, BEDATATYPE.VT_I8, BEDATATYPE.VT_R4, BEDATATYPE.VT_R8, BEDATATYPE.VT_BOOL, BEDATATYPE.VT_BSTR, BEDATATYPE.VT_DATE }.Contains(dataType)))
			{
				return (false, cookies, dataTypes);
			}
			return (true, cookies, dataTypes);
		}

		/// <summary>
		/// Returns early without a client connection, or when connectAttempts is already nonzero,
		/// so that at most one update runs at a time.
		/// </summary>
		protected override void UpdateDataItemsConnection(bool force)
		{
			if (!HasClientConnection)
				return;

			// Make sure that there is only one call at a time
			if (Interlocked.CompareExchange(ref connectAttempts, 1, 0) != 0)
				return;

			// Not awaited, so the method returns before the reconnect finishes.
			UpdateConnectionsAsync();
		}

		/// <summary>
		/// Copies keys and states into arrays before applying the flags, then asks for a single
		/// reconnect for the whole set.
		/// </summary>
		private async Task UpdateConnectionsAsync()
		{
			var addressesCount = dataItems.Count;
			var hServer = new int[addressesCount];
			var dataType = new short[addressesCount];
			var offline = new BEACTIVETYPE[addressesCount];

			int count = 0;
			foreach (var key in dataItems.Keys)
			{
				var dataItem = dataItems[key];
				hServer[count] = key;
				dataType[count] = (short)dataItem.DataType;
				offline[count] = dataItem.Active;
				count++;
			}

			for (int i = 0; i < count; i++)
				SetItemOffline(hServer[i], offline[i] == BEACTIVETYPE.Passive);
			await TryConnectControllerAsync(false);
		}

		/// <summary>
		/// Stamps every item with the given quality and republishes its current value; with three
		/// items, three values are sent, each carrying opcQuality.
		/// </summary>
		protected override void UpdateDataItems(DataQuality dataQuality, short opcQuality)
		{
			var count = dataItems.Count; // must be copied as the dictionary may be changed while reading from the device
			if (count == 0)
				return;

			var values = new object[count];
			var hServer = new int[count];
			var qualities = new short[count];
			var index = 0;
			foreach (var hServerDevice in dataItems.Keys)
			{
				var dataItem = dataItems[hServerDevice];
				hServer[index] = hServerDevice;
				dataItem.Value.Quality = dataQuality;
				qualities[index] = opcQuality;
				values[index] = dataItem.Value.Value;
				index++;
			}
			UpdateValues(values, hServer, qualities);
		}

		/// <summary>
		/// Cookies not found in dataItems are skipped silently, and the result is true in every
		/// case.
		/// </summary>
		protected override bool BatchSetActiveType(List<IDataItem> dataItems, BEACTIVETYPE activeType)
		{
			foreach (var dataItem in dataItems)
			{
				OpcUaDataItem opcUaDataItem;
				if (!this.dataItems.TryGetValue(dataItem.BeDataItemCookie, out opcUaDataItem))
					continue;
				opcUaDataItem.Active = activeType;

				SetItemActive(activeType, dataItem.BeDataItemCookie, opcUaDataItem);
			}
			return true;
		}

		protected override BEDATATYPE GetDataType(int cookie)
		{
			OpcUaDataItem dataItem;
			// An unknown cookie yields Invalid instead of an exception.
			if (!dataItems.TryGetValue(cookie, out dataItem))
				return BEDATATYPE.Invalid;
			return dataItem.DataType;
		}

		protected override BEACTIVETYPE GetActive(int cookie)
		{
			OpcUaDataItem dataItem;
			if (!dataItems.TryGetValue(cookie, out dataItem))
				return BEACTIVETYPE.Invalid;
			return dataItem.Active;
		}

		protected virtual async Task SetActiveAsync(int cookie, BEACTIVETYPE newVal)
		{
			SetItemOffline(cookie, newVal == BEACTIVETYPE.Passive);
			await TryConnectControllerAsync(false);
		}

		/// <summary>
		/// An unknown cookie counts as online (false).
		/// </summary>
		protected virtual bool GetOffline(int cookie)
		{
			OpcUaDataItem dataItem;
			if (!dataItems.TryGetValue(cookie, out dataItem))
				return false;
			return dataItem.IsOffline;
		}

		protected override uint DataSourceBatchActivationCommitTransaction()
		{
			// Runs ConnectInternalAsync on the thread pool and blocks until it finishes, so its
			// continuations don't need the caller's context.
			Task.Run(async () => await ConnectInternalAsync()).GetAwaiter().GetResult();

			// The new id is returned, so a current value of 4 makes the call return 5.
			subscriptionId++;
			return subscriptionId;
		}

		protected override bool Dispose()
		{
			// When the base refuses, nothing else is released.
			if (!base.Dispose())
				return false;

			ReleaseWriteQueue();

			// Timers and event subscriptions are torn down only at runtime, but the client service
			// is disposed in every mode if it implements IDisposable.
			if (!Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode
				&& !PeldevioApplication.IsInDataSourceSimulationMode)
			{
				StopItemsCheckTimer();
				StopReconnectTimer();
				StopWriteTimer();
				StopConnectWait();
				UnsubscribeEvents();
			}
			(daClientService as IDisposable)?.Dispose();
			return true;
		}

		protected override void Stop()
		{
			// Set before base.Stop so that any later ConnectAsync returns ConnectionStopped.
			Stopping = true;
			base.Stop();
			TryConnect(false);
		}

		protected override object GetValue(int cookie)
		{
			OpcUaDataItem dataItem;
			// Unlike GetDataType, an unknown cookie throws an ArgumentException here.
			if (!dataItems.TryGetValue(cookie, out dataItem))
			{
				var ex = new ArgumentException(string.Format(Resources.Texts.TextsCF.OpcDaWarningItemCookieNotFound, cookie));
				throw ex;
			}
			return dataItem.Value;
		}
		
		protected override void BatchStart()
		{
			if (!IsControllerConnected)
				return;

			// The lock keeps two callers from both moving the state from Inactive to Active.
			lock (batchLock)
			{
				if (connectionState != ConnectionState.Inactive)
				{
					// Currently being batched, skip
					return;
				}
				pendingValues.Clear();
				connectionState = ConnectionState.Active;
			}
		}

		protected override void BatchCommit()
		{
			Task.Run(async () => await BatchCommitAsync()).GetAwaiter().GetResult();
		}

		protected override async Task BatchCommitAsync()
		{
			if (!IsControllerConnected)
				return;

			// The item keeps the converted value, while the write list gets the raw value together
			// with the item's current quality.
			foreach (int hServer in pendingValues.Keys)
			{
				var dataItem = dataItems[hServer];
				var newValue = pendingValues[hServer];
				dataItem.Value = ConvertItemValue(newValue, dataItem.DataType);
				_inWrite.Add(new BatchDataItem()
				{
					hServer = hServer,
					value = newValue,
					quality = DataItem.OpcQualityFromDataItemQuality(dataItem.Value.Quality)
				});
			}
			pendingValues.Clear();
			// Marked InBatch before the write, so a BatchStart issued during the write returns
			// without clearing anything.
			connectionState = ConnectionState.InBatch;
			await WriteToOpcDevice();
		}

		protected override short GetQuality(int cookie)
		{
			OpcUaDataItem dataItem;
			if (dataItems.TryGetValue(cookie, out dataItem))
				return DataItem.OpcQualityFromDataItemQuality(dataItem.Value.Quality);

			throw new ArgumentException(string.Format(Resources.Texts.TextsCF.OpcDaWarningItemCookieNotFound, cookie));
		}
		#region Private methods / "helper functions"

		/// <summary>
		/// Folds the cookies with Euclid's greatest common divisor: 12 and 18 go through
		/// gcd(18,12), gcd(12,6) and gcd(6,0), giving 6. A single value is returned unchanged, and
		/// an empty array makes Aggregate throw.
		/// </summary>
		private static int AggregateCookies(params int[] hs)
		{
			Func<int, int, int> gcd = null;
			gcd = (aggregator, nextValue) => nextValue == 0 ? aggregator : gcd(nextValue, aggregator % nextValue);
			return hs.Aggregate(gcd);
		}

		/// <summary>
		/// A null configuration clears Url and the credentials and zeroes the four sizing values,
		/// but leaves the security policy, the message mode and the connection delay as they were.
		/// </summary>
		private void ApplyConfiguration(IDataSourceOpcUa dataSourceOpcUa)
		{
			if (dataSourceOpcUa != null)
				Url = dataSourceOpcUa.Url ?? string.Empty;
			else
				Url = string.Empty;

			if (dataSourceOpcUa != null)
				UserName = dataSourceOpcUa.EncryptedUserName ?? string.Empty;
			else
				UserName = string.Empty;

			if (dataSourceOpcUa != null)
				Password = dataSourceOpcUa.EncryptedPassword ?? string.Empty;
			else
				Password = string.Empty;

			if (dataSourceOpcUa != null)
			{
				MaxSubscriptions = dataSourceOpcUa.MaxSubscriptions;
				MaxSubscriptionItems = dataSourceOpcUa.MaxSubscriptionItems;
				SamplingInterval = dataSourceOpcUa.SamplingInterval;
				QueueSize = dataSourceOpcUa.QueueSize;
				SecurityPolicy = dataSourceOpcUa.SecurityPolicy;
				MessageSecurityMode = dataSourceOpcUa.MessageSecurityMode;
				ConnectionDelay = dataSourceOpcUa.ConnectionDelay;
				return;
			}
			MaxSubscriptions = 0;
			MaxSubscriptionItems = 0;
			QueueSize = 0;
			SamplingInterval = 0;
		}

		/// <summary>
		/// Always reports ConnectCalledSuccess; the real outcome is settled later in the timer
		/// callback.
		/// </summary>
		private ConnectResult2 BeginConnect()
		{
			ResolveHost();

			StartConnectWait(OnConnectTimerCallback, null);

			return ConnectResult2.ConnectCalledSuccess;
		}

		private void ResolveHost()
		{
			// No point in waiting for result, this is just to give an initial boost.
			try
			{
				// A malformed Url throws here and is ignored; the DNS result is discarded and only
				// warms the lookup.
				var uri = new Uri(Url);
				_ = Task.Run(() => Dns.GetHostEntryAsync(uri.Host));
			}
			catch
			{
			}
		}

		/// <summary>
		/// Declared async void, so every failure is caught inside. A failing ResetSession is
		/// ignored so that the connect is still attempted.
		/// </summary>
		internal async void OnConnectTimerCallback(object stateInfo)
		{
			LogVerbose(LogMessageCategory.Entry);
			try
			{
				ResetSession();
			}
			catch
			{
			}

			try
			{
				ConnectResult2 result = await ConnectAsync();
				if ((result == ConnectResult2.ConnectCalledSuccess) || (result == ConnectResult2.ConnectAlreadyConnecting)
					|| (result == ConnectResult2.ConnectSuccess))
				{
					// do not schedule another session connect
				}
				else
				{
					// if connect was not successful, start timer for next connect attempt
					StartReconnectTimer();
				}
				LogVerbose(LogMessageCategory.Exit);
			}
			catch (Exception exception)
			{
				LogWarning(LogMessageCategory.Exit, exception.Message, exception.StackTrace);
				StartReconnectTimer();
			}
		}

		/// <summary>
		/// Gives ConnectionStopped while stopping, ConnectAlreadyConnecting once the service
		/// exists, and ConnectFailed otherwise, which makes the callback start the reconnect timer.
		/// </summary>
		private async Task<ConnectResult2> ConnectAsync()
		{
			try
			{
				if (Stopping)
					return ConnectResult2.ConnectionStopped;

				if (daClientService != null)
					return ConnectResult2.ConnectAlreadyConnecting;
			}
			catch
			{
			}
			return ConnectResult2.ConnectFailed;
		}
		#endregion
	}
}
