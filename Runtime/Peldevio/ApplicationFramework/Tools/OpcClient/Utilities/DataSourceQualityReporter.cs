using Core.Api.DataSource;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Utilities
{
	/// <summary>
	/// Reports data items with bad or unknown quality, one item per report.
	/// The report is repeated every 5 seconds.
	/// </summary>
	internal class DataSourceQualityReporter : IDisposable
	{
		#region fields

		private const int ReportQualityInterval = 5000;

		private Timer m_ReportQualityTimer;

		private EventHandler<ServerInfoArgs> m_ReportBadOrUnknownQuality;

		private int m_ReportBadOrUnknownQualityIndex;

		/// <summary>
		/// The bad or unknown quality data items of the data source.
		/// The timer will report the quality for every item until the timer is disposed
		/// </summary>
		private List<IDataItem> m_BadOrUnknownQualityDataItems;

		#endregion fields

		#region constructors

		public DataSourceQualityReporter()
		{
			this.m_ReportQualityTimer = new Timer(this.ReportQualityCallback, null, Timeout.Infinite, Timeout.Infinite);
		}

		#endregion constructors

		#region event

		internal event EventHandler<ServerInfoArgs> ReportBadOrUnknownQuality
		{
			add { this.m_ReportBadOrUnknownQuality += value; }
			remove { this.m_ReportBadOrUnknownQuality -= value; }
		}

		#endregion event

		internal bool CheckQuality(List<DataQuality> dataItemQualities, IList<IDataItem> dataItems,
			bool reportUnknownQuality = false)
		{
			var foundGoodQuality = false;
			this.m_BadOrUnknownQualityDataItems = new List<IDataItem>();
			for (int i = 0; i < dataItems.Count; i++)
			{
				if (dataItemQualities[i] == DataQuality.Bad ||
					(dataItemQualities[i] == DataQuality.Unknown && reportUnknownQuality))
				{
					this.m_BadOrUnknownQualityDataItems.Add(dataItems[i]);
				}
				if (dataItemQualities[i] == DataQuality.Good)
				{
					//found a tag in the ItemGroup with good quality
					//stop the report quality timer
					if (!foundGoodQuality)
					{
						this.StopReportQualityTimer();
						foundGoodQuality = true;
					}
				}
			}
			this.ReportQuality(this.m_BadOrUnknownQualityDataItems);
			this.RestartReportQualityTimer();
			return foundGoodQuality;
		}

		private void StopReportQualityTimer()
		{
			this.m_ReportQualityTimer?.Change(Timeout.Infinite, Timeout.Infinite);
		}

		private void ReportQualityCallback(object state)
		{
			//the message will be resent every 5sec
			this.ReportQuality(this.m_BadOrUnknownQualityDataItems);
			this.RestartReportQualityTimer();
		}

		private void ReportQuality(IList<IDataItem> qualityDataItems)
		{
			if (qualityDataItems == null || qualityDataItems.Count == 0)
			{
				return;
			}
			if (qualityDataItems.Count > 0)
			{
				//if index >= count start again from the first item
				if (this.m_ReportBadOrUnknownQualityIndex >= qualityDataItems.Count)
				{
					this.m_ReportBadOrUnknownQualityIndex = 0;
				}

				//report the next quality item
				var reportQualityItem = qualityDataItems[this.m_ReportBadOrUnknownQualityIndex];
				var qualityMessage = string.Format(TextsCF.OpcUa_ReportDataQuality.GetTranslation(), reportQualityItem.Quality);
				qualityMessage += reportQualityItem.ItemID;
				this.m_ReportBadOrUnknownQuality?.Invoke(this,
					reportQualityItem.Quality == DataQuality.Bad
						? new ServerInfoArgs(ServerInfoType.CommunicationEvents, 0, qualityMessage)
						: new ServerInfoArgs(ServerInfoType.QualityEvents, 0, qualityMessage));
				this.m_ReportBadOrUnknownQualityIndex++;
			}
		}

		private void RestartReportQualityTimer()
		{
			this.m_ReportQualityTimer?.Change(DataSourceQualityReporter.ReportQualityInterval, Timeout.Infinite);
		}

		#region IDisposable Support

		void IDisposable.Dispose()
		{
			this.m_ReportQualityTimer?.Change(Timeout.Infinite, Timeout.Infinite);
			this.m_ReportQualityTimer?.Dispose();
			this.m_ReportQualityTimer = null;
		}

		#endregion
	}
}
