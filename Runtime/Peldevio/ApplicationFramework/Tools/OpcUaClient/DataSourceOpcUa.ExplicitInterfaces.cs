/*
 * Explicit interface implementations route the item-level and write-queue calls of the data item
 * and write queue interfaces to this class's own helpers, mostly as one-line forwards. Increments
 * go into the write queue, while activity changes update the item and may start a background
 * connect. The write-queue set, write and read calls fail an assertion and return false, since the
 * source is treated as read only. Remove and SetDataType have no effect.
 */
using Core.Api.DataSource;
using Core.Api.Lifecycle;
using log4net;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
	public partial class DataSourceOpcUa : DataSourceOpcBase, IDataSourceOpcUa, IDataSourceOpc, IStoppable, IDataItemDataSource, IWriteQueueDataSourceAsync, IWriteQueueDataSource
	{
		/// <summary>
		/// The increment is queued rather than applied at once, so it is ordered with other queued
		/// operations at normal priority.
		/// </summary>
		void IDataItemDataSource.IncrementAnalogValue(int itemIndex, object aValue)
		{
			this.WriteQueue.Add(WriteQueueOperationType.DataSourceIncrement, itemIndex, aValue, WriteQueuePriority.Normal);
		}

		/// <summary>
		/// Has an empty body, so removing an item changes no state here.
		/// </summary>
		void IDataItemDataSource.Remove(int itemIndex)
		{
		}

		BEDATATYPE IDataItemDataSource.GetDataType(int itemIndex)
		{
			return GetDataType(itemIndex);
		}

		void IDataItemDataSource.SetDataType(int itemIndex, BEDATATYPE aValue)
		{
		}

		BEACTIVETYPE IDataItemDataSource.GetActive(int itemIndex)
		{
			return GetActive(itemIndex);
		}

		void IDataItemDataSource.SetActive(int itemIndex, BEACTIVETYPE value)
		{
			// An index with no matching item is ignored without any error.
			if (this.dataItems.TryGetValue(itemIndex, out OpcUaDataItem opcUaDataItem))
			{
				opcUaDataItem.Active = value;
				this.SetItemActive(value, itemIndex, opcUaDataItem);
				// A connect attempt starts only when the controller is connected and the
				// configuration is loaded. It is skipped during batch activation, so toggling many
				// items does not start one attempt per item.
				if (this.IsControllerConnected)
				{
					if (this.isConfigurationLoaded)
					{
						if (this.InBatchActivation)
						{
							return;
						}
						// Fire-and-forget: neither the result nor any exception of the connect is
						// observed, and SetActive returns before the connect finishes.
						Task.Run(new Func<Task<bool>>(this.ConnectAsync2));
					}
				}
			}
		}

		/// <summary>
		/// ConfigureAwait(false) keeps the continuation from resuming on the caller's
		/// synchronization context.
		/// </summary>
		private async Task<bool> ConnectInternalAsync()
		{
			return await this.TryConnectControllerAsync(false).ConfigureAwait(continueOnCapturedContext: false);
		}

		bool IDataItemDataSource.GetOffline(int itemIndex)
		{
			return GetOffline(itemIndex);
		}

		void IDataItemDataSource.SetOffline(int itemIndex, bool value)
		{
			SetItemOffline(itemIndex, value);
		}

		object IDataItemDataSource.GetValue(int itemIndex)
		{
			return GetValue(itemIndex);
		}

		void IDataItemDataSource.BatchRead(int batchGroupIndex)
		{
			UpdateSubscriptionState(batchGroupIndex);
		}

		void IDataItemDataSource.BatchWrite(int batchGroupIndex, object valueFromOpc)
		{
			AddPendingValue(batchGroupIndex, valueFromOpc);
		}

		private async Task<bool> DisconnectInternalAsync()
		{
			return await this.DaClient.DisconnectAsync(this.clientConnectionId).ConfigureAwait(continueOnCapturedContext: false);
		}

		int IDataItemDataSource.GetUpdateRate(int itemIndex)
		{
			return GetUpdateRate(itemIndex);
		}

		void IDataItemDataSource.SetUpdateRate(int itemIndex, int value)
		{
			SetUpdateRate(itemIndex, value);
		}

		short IDataItemDataSource.GetQuality(int itemIndex)
		{
			return GetQuality(itemIndex);
		}

		void IDataItemDataSource.SetQuality(int itemIndex, short value)
		{
			SetItemQuality(itemIndex, value);
		}

		string IWriteQueueDataSource.Name => this.DataSourceContainer.Name;

		string IWriteQueueDataSource.GetDataItemName(int address)
		{
			return GetDataItemName(address);
		}

		bool IWriteQueueDataSource.IsValid(int address)
		{
			return IsValidDevice(address);
		}

		bool IWriteQueueDataSource.SetValues(int[] addresses, object[] values)
		{
			Assert.Fail("All Opc Ua data sources are only read only");
			return false;
		}

		bool IWriteQueueDataSource.WriteValues(int[] addresses, object[] values)
		{
			Assert.Fail("All Opc Ua data sources are only read only");
			return false;
		}

		bool IWriteQueueDataSource.ReadValue(int address, out double value)
		{
			Assert.Fail("All Opc Ua data sources are only read only");
			// The out parameter must be assigned before returning, so it is set to 0.0.
			value = 0.0;
			return false;
		}

		void IWriteQueueDataSource.SetValueFromSource(int address)
		{
			SetValueFromSource(address);
		}

		void IWriteQueueDataSource.SetSetpointValue(int address, object aValue)
		{
			SetSetpointValue(address, aValue);
		}

		/// <summary>
		/// An item counts as online exactly when GetOffline reports false for its index.
		/// </summary>
		private bool IsOnline(int index)
		{
			return !GetOffline(index);
		}

		private Task<bool> ConnectAsync2()
		{
			return this.TryConnectControllerAsync(false);
		}

		/// <summary>
		/// Wraps the given array without copying it, so Descriptors hands back that same instance
		/// and any change to it is seen by every holder.
		/// </summary>
		protected internal class OpcUaAddressDescriptors
		{
			private readonly OpcUaAddressDescriptor[] descriptors;

			public OpcUaAddressDescriptor[] Descriptors => descriptors;

			public OpcUaAddressDescriptors(OpcUaAddressDescriptor[] descriptors)
			{
				this.descriptors = descriptors;
			}
		}

		/// <summary>
		/// A single static logger is shared by all instances of the class.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(typeof(DataSourceOpcUa));
	}
}
