/*
 * Drives a trend chart's time axis and curves, fetching logged values off the UI thread and
 * drawing them once they arrive. A caller builds or chooses a start, end and update interval;
 * TryRegisterNewJob records them as the latest request, and a thread-pool worker fetches curve
 * data from the trend data service into a shared cache. The worker and the UI-thread update both
 * drop their result if a different request has been registered since, or if the object was
 * disposed. The cache is reused across retries of the same request and cleared when the request
 * changes. History mode freezes the time axis at a range the user picked instead of following the
 * local clock.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Core;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Dialogs.TrendViewer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using log4net;

#endregion

namespace Peldevio.ApplicationFramework.Controls.Trend
{
	/// <summary>
	/// Owns one chart's loading state; Dispose must run to detach the handlers added by the two
	/// HookUp methods.
	/// </summary>
	public class TrendViewerLogic : IDisposable
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(TrendViewerLogic));

		public const double DefaultYScaleMaximum = 100;

		public const double DefaultYScaleMinimum = 0;

		public const int DefaultTimeScaleMajorTickCount = 3;

		public const double DefaultCurveThickness = 2;

		public const int DefaultCurveStrokeThickness = 2;

		public const string EmptyThicknessString = "0;0;0;0";

		public static readonly TimeSpan DefaultTimeRange = new TimeSpan(0, 4, 0);

		public static readonly TimeSpan DefaultTimeOffset = new TimeSpan(0, 0, 0);

		public static readonly DateTime DefaultEndDate = new DateTime(2007, 1, 1, 12, 0, 0);

		public static readonly double DefaultXScaleMaximum = DateTimeToDouble(DefaultEndDate);

		public static readonly double DefaultXScaleMinimum = DateTimeToDouble(DefaultEndDate - DefaultTimeRange);

		public static readonly Color DefaultCurveColor = Color.Red;

		/// <summary>
		/// Guards lastRegisteredHistoryParameters and isDisposed, which the UI thread and worker
		/// threads both read and write.
		/// </summary>
		private readonly object lockObject = new object();

		private readonly ITrendViewerLegendSettings trendViewerLegendSettings;

		/// <summary>
		/// Separate lock for the curve-data cache, so fetching and checking cached data does not
		/// block job registration.
		/// </summary>
		private readonly object lockObjectTrendHistoryData = new object();

		/// <summary>
		/// Cache of fetched log data per data source, shared across retries of one request and
		/// cleared when a different request starts.
		/// </summary>
		private readonly IDictionary<IValue, IList<ILogData>> cachedTrendHistoryData
			= new Dictionary<IValue, IList<ILogData>>();

		private readonly ILazy<IDateTimeEditService> dateTimeEditService;
		private readonly ITrendViewerCF trendViewer;

		private bool isDisposed;

		private ITrendDataServiceCF trendDataService;

		/// <summary>
		/// The latest request; a job whose parameters differ from this is treated as obsolete. It
		/// is reset to default after a successful draw, so an identical later request registers
		/// again.
		/// </summary>
		private TrendHistoryParameters lastRegisteredHistoryParameters;

		/// <summary>
		/// The range last loaded through UpdateCurvesWithHistoricalData; while in history mode,
		/// refreshes reload this range instead of following the clock.
		/// </summary>
		private TrendHistoryParameters lastRegisteredHistoryParametersWithData;

		/// <summary>
		/// The request the worker last ran; when a retry brings the same parameters, curves already
		/// cached are not fetched again.
		/// </summary>
		private TrendHistoryParameters lastQueuedHistoryParameters;

		/// <summary>
		/// Volatile because the worker thread reads it while the UI thread toggles it.
		/// </summary>
		private volatile bool isHistoryMode;

		private bool isLoadingHistory;

		private bool isLoadingData;

		public TrendViewerLogic(ITrendViewerCF trendViewer)
			: this(trendViewer, ServiceContainerCF.GetServiceLazy<IDateTimeEditService>()) { }

		public TrendViewerLogic(
			ITrendViewerCF trendViewer, ILazy<IDateTimeEditService> dateTimeEditService)
		{
			this.dateTimeEditService = dateTimeEditService;
			this.trendViewer = trendViewer;
			this.trendViewerLegendSettings = new TrendViewerLegendSettings();
		}

		public ITrendViewerLegendSettings TrendViewerLegendSettings
		{
			get { return this.trendViewerLegendSettings; }
		}

		public void UpdateTimeScale()
		{
			if (this.IsHistoryMode)
			{
				return;
			}

			var localTime = this.dateTimeEditService.Value.LocalTime;
			this.UpdateTimeScale(GetStartTimeUsingTimeRange(localTime, this.trendViewer.TimeRange), localTime);
		}

		public bool IsHistoryMode
		{
			get { return this.isHistoryMode; }
		}

		public bool IsLoadingHistory
		{
			get { return this.isLoadingHistory; }
			private set { this.isLoadingHistory = value; }
		}

		public bool IsLoadingData
		{
			get { return this.isLoadingData; }
			private set { this.isLoadingData = value; }
		}

		/// <summary>
		/// Resolved on first use and then kept, so the service container is not queried until data
		/// is needed.
		/// </summary>
		private ITrendDataServiceCF TrendDataService
		{
			get
			{
				if (this.trendDataService == null)
				{
					this.trendDataService
						= ServiceContainerCF.GetService<ITrendDataServiceCF>();
				}
				return this.trendDataService;
			}
		}

		private IEnumerable<string> DataSourceNamesOfCurves
		{
			get
			{
				return this.trendViewer.Curves.Select(c => c.DataSourceName);
			}
		}

		public static double DateTimeToDouble(DateTime dateTime)
		{
			return dateTime.ToOADate();
		}

		public static DateTime DoubleToDateTime(double timeValue)
		{
			return DateTime.FromOADate(timeValue);
		}

		/// <summary>
		/// Maps a value to a y pixel counted down from the top. For example, value 25 with range
		/// 0–100 and height 200 gives 200 − 0.25·200 = 150. Values above the maximum come out
		/// negative and are clamped to −1; values below the minimum are pushed to height + 2. A
		/// zero-width range returns −1.
		/// </summary>
		public static double GetValuePosition(double value, double minimum, double maximum, double height)
		{
			if (maximum == minimum)
			{
				return -1;
			}

			return ConstrainValueInBounds(height - ((value - minimum) / (maximum - minimum) * height), height);
		}

		/// <summary>
		/// lengthPerTick is pixels per DateTime tick. The distance from the right edge is truncated
		/// to int before being subtracted from the width.
		/// </summary>
		public static int CalculateTimePosition(
			DateTime currentDateTime, double lengthPerTick, long maxTimeValue, double width)
		{
			var lengthFromRight = (int)(lengthPerTick * (maxTimeValue - currentDateTime.Ticks));
			return (int)(width - lengthFromRight);
		}

		/// <summary>
		/// GetTimePosition measures from the right edge, so subtracting it from the width gives the
		/// x position from the left. With min 0, max 1000, width 100 and a time at tick 750, the
		/// distance is 25 and the result is 75.
		/// </summary>
		public static double CalculateTimePosition(
			DateTime currentDateTime, long minTimeValue, long maxTimeValue, double width)
		{
			var curveDisplayStartPosition
				= GetTimePosition(currentDateTime, minTimeValue, maxTimeValue, width);
			return width - curveDisplayStartPosition;
		}

		public static double GetTimePosition(DateTime dateTime, long minimum, long maximum, double width)
		{
			return (width / (maximum - minimum)) * (maximum - dateTime.Ticks);
		}

		public void UpdateTimeScale(DateTime endTime)
		{
			if (this.IsHistoryMode)
			{
				return;
			}

			this.UpdateTimeScale(GetStartTimeUsingTimeRange(endTime, this.trendViewer.TimeRange), endTime);
		}

		public void UpdateTimeScale(DateTime startTime, DateTime endTime)
		{
			this.trendViewer.TimeScaleMinimum = DateTimeToDouble(startTime);
			this.trendViewer.TimeScaleMaximum = DateTimeToDouble(endTime);
		}

		/// <summary>
		/// Returns null and leaves the mode unchanged if the dialog is not confirmed. On OK it
		/// switches to history mode and returns the dates the user chose.
		/// </summary>
		public TrendHistoryData ShowHistory(TrendHistoryData historyData)
		{
			var dialog = new TrendViewerHistoryDialog();
			dialog.HistoryDates = historyData;
			if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				return null;
			}
			historyData = dialog.HistoryDates;
			this.isHistoryMode = true;
			return historyData;
		}

		/// <summary>
		/// Clearing the flag first is needed: TryGetHistoryParameters then builds a clock-based
		/// range rather than reusing the frozen history range.
		/// </summary>
		public void LeaveHistoryMode()
		{
			if (!this.IsHistoryMode)
			{
				return;
			}

			this.isHistoryMode = false;
			this.UpdateCurvesWithLatestData();
		}

		public void EnterHistoryMode()
		{
			this.isHistoryMode = true;
		}

		public void UpdateCurvesWithOneSample()
		{
			if (this.IsHistoryMode)
			{
				return;
			}

			var localTime = this.dateTimeEditService.Value.LocalTime;
			this.UpdateTimeScale(localTime);
			foreach (var curve in this.trendViewer.Curves)
			{
				curve.Update(localTime);
			}
		}

		/// <summary>
		/// Does nothing if the current range, interval and mode match the request already
		/// registered, which avoids queuing duplicate fetches.
		/// </summary>
		public void UpdateCurvesWithLatestData()
		{
			TrendHistoryParameters trendHistoryParameters;
			if (!this.TryRegisterNewJobWithLatestDataAndReturnRegisteredParameters(out trendHistoryParameters))
			{
				return;
			}

			this.IsLoadingData = true;
			this.UpdateCurvesWithPreRegisteredRangeOfData(trendHistoryParameters);
		}

		/// <summary>
		/// Passes straight to the trend data service.
		/// </summary>
		public void UpdateCacheForTrendViewers(TimeSpan timeRange, string trendViewerName, int trendWidth)
		{
			this.TrendDataService.UpdateCacheForTrendViewers(timeRange, trendViewerName, trendWidth);
		}

		public bool TryRegisterNewJobWithLatestDataAndReturnRegisteredParameters(out TrendHistoryParameters trendHistoryParameters)
		{
			if (!this.TryGetHistoryParameters(out trendHistoryParameters))
			{
				return false;
			}

			return this.TryRegisterNewJob(trendHistoryParameters);
		}

		/// <summary>
		/// The interval is derived from the range and canvas width. Registration fails, and nothing
		/// loads, when the same range and interval are already pending.
		/// </summary>
		public void UpdateCurvesWithHistoricalData(DateTime startTime, DateTime endTime)
		{
			var trendViewerCanvasWidth = this.CalculateTrendViewerCanvasWidth();
			var updateInterval = this.CalculateUpdateInterval(startTime, endTime);
			var isHistoryMode = this.IsHistoryMode;

			TrendHistoryParameters trendHistoryParameters;

			trendHistoryParameters = new TrendHistoryParameters(
				startTime, endTime, updateInterval, isHistoryMode, trendViewerCanvasWidth);

			if (!this.TryRegisterNewJob(trendHistoryParameters))
			{
				return;
			}
			this.lastRegisteredHistoryParametersWithData = trendHistoryParameters;

			this.IsLoadingHistory = true;
			this.UpdateCurvesWithPreRegisteredRangeOfData(trendHistoryParameters);
		}

		/// <summary>
		/// Moves the axis and repaints right away, before data arrives. The fetch then runs on the
		/// thread pool with the parameters as its state.
		/// </summary>
		public void UpdateCurvesWithPreRegisteredRangeOfData(TrendHistoryParameters trendHistoryParameters)
		{
			this.UpdateTimeScale(trendHistoryParameters.StartTime, trendHistoryParameters.EndTime);
			this.trendViewer.InvalidateWorkArea();
			ThreadPool.QueueUserWorkItem(this.GetHistoricalDataAndUpdateCurves, trendHistoryParameters);
		}

		public void HookUpTrendDataServiceEvents()
		{
			if (PeldevioDesignerProperties.IsInDesignMode)
			{
				return;
			}

			this.TrendDataService.DataLoggerCleared += this.OnDataLoggerCleared;
		}

		/// <summary>
		/// Only curves whose scale limits come from a data connection can change scale at runtime,
		/// so only they are subscribed.
		/// </summary>
		public void HookUpRepaintEventsForCurves()
		{
			if (PeldevioDesignerProperties.IsInDesignMode)
			{
				return;
			}

			foreach (var curve in this.trendViewer.Curves)
			{
				if (!String.IsNullOrEmpty(curve.ValueScaleMaximumDataConnection)
					|| !String.IsNullOrEmpty(curve.ValueScaleMinimumDataConnection))
				{
					curve.RepaintNeeded += this.OnCurveRepaintNeeded;
				}
			}
		}

		/// <summary>
		/// Off-range positions are placed just outside the drawing area: below becomes height + 2
		/// and above becomes −1.
		/// </summary>
		private static double ConstrainValueInBounds(double yPosition, double height)
		{
			var bottomOffScreenPosition = height + 2;
			if (yPosition > height)
			{
				yPosition = bottomOffScreenPosition;
			}

			if (yPosition < 0)
			{
				yPosition = -1;
			}
			return yPosition;
		}

		/// <summary>
		/// Called before and after the slow fetch and again on the UI thread, so a result for a
		/// superseded request is never drawn.
		/// </summary>
		private bool IsJobObsolete(TrendHistoryParameters trendHistoryParameters)
		{
			lock (this.lockObject)
			{
				if (this.isDisposed)
				{
					return true;
				}
				return this.TrendViewParametersHaveChanged(trendHistoryParameters);
			}
		}

		/// <summary>
		/// Compares only interval, end and start. Changes in canvas width or history mode alone do
		/// not count as a new request.
		/// </summary>
		private bool TrendViewParametersHaveChanged(TrendHistoryParameters checkTrendViewerParameters)
		{
			var lastRegisteredUpdateInterval = this.lastRegisteredHistoryParameters.UpdateInterval;
			var updateIntervalToCheck = checkTrendViewerParameters.UpdateInterval;
			if (lastRegisteredUpdateInterval != updateIntervalToCheck
				|| this.lastRegisteredHistoryParameters.EndTime
					!= checkTrendViewerParameters.EndTime)
			{
				return true;
			}

			return this.lastRegisteredHistoryParameters.StartTime
				!= checkTrendViewerParameters.StartTime;
		}

		private DateTime GetStartTimeUsingTimeRange(DateTime endTime, TimeSpan timeRange)
		{
			return endTime - timeRange;
		}

		/// <summary>
		/// A zero time range yields no parameters. In history mode the last loaded range is reused;
		/// otherwise the range ends at the current local time.
		/// </summary>
		private bool TryGetHistoryParameters(out TrendHistoryParameters trendHistoryParameters)
		{
			if(this.trendViewer.TimeRange == TimeSpan.Zero) {
                trendHistoryParameters = default(TrendHistoryParameters);
				return false;
			}

			DateTime endTime;
			DateTime startTime;
			var trendViewerCanvasWidth = this.CalculateTrendViewerCanvasWidth();
			var updateInterval = this.trendViewer.UpdateInterval;
			var isHistoryMode = this.IsHistoryMode;

			endTime = this.IsHistoryMode
						  ? this.lastRegisteredHistoryParametersWithData.EndTime
						  : this.dateTimeEditService.Value.LocalTime;

			startTime = this.IsHistoryMode
							? this.lastRegisteredHistoryParametersWithData.StartTime
							: this.GetStartTimeUsingTimeRange(endTime, this.trendViewer.TimeRange);

			trendHistoryParameters = new TrendHistoryParameters(
				startTime, endTime, updateInterval, isHistoryMode, trendViewerCanvasWidth);
			return true;
		}

		/// <summary>
		/// Rounds up, so a canvas of 480.2 pixels counts as 481.
		/// </summary>
		private int CalculateTrendViewerCanvasWidth()
		{
			return Convert.ToInt32(Math.Ceiling(this.trendViewer.CanvasWidth));
		}

		/// <summary>
		/// Registering replaces the previous request, which makes any job still running for it
		/// obsolete.
		/// </summary>
		private bool TryRegisterNewJob(TrendHistoryParameters trendHistoryParameters)
		{
			lock (this.lockObject)
			{
				if (!this.TrendViewParametersHaveChanged(trendHistoryParameters))
				{
					return false;
				}
				this.lastRegisteredHistoryParameters = trendHistoryParameters;
			}

			return true;
		}

		/// <summary>
		/// Gives milliseconds per pixel. For example, 4 minutes (240000 ms) on a 480-pixel canvas
		/// gives 500. With zero width, the viewer's configured interval is used.
		/// </summary>
		private int CalculateUpdateInterval(DateTime startTime, DateTime endTime)
		{
			var canvasWidth = this.trendViewer.CanvasWidth;
			if (canvasWidth.Equals(0))
			{
				return this.trendViewer.UpdateInterval;
			}

			var timeDifference = endTime - startTime;
			return (int)(timeDifference.TotalMilliseconds / this.trendViewer.CanvasWidth);
		}

		/// <summary>
		/// Worker entry point. It fetches only curves not yet cached for this request, draws if
		/// every cached list lies within the range, and otherwise clears the cache and queues
		/// itself again. Retries go on until a different request makes the job obsolete.
		/// </summary>
		private void GetHistoricalDataAndUpdateCurves(object state)
		{
			if (this.isDisposed)
			{
				return;
			}
			var trendHistoryParameters = (TrendHistoryParameters)state;
			if (this.IsJobObsolete(trendHistoryParameters))
			{
				return;
			}

			var dataSourceNamesOfCurves = GetDataSourceNamesOfCurves(trendHistoryParameters);
			// Recorded after the names are computed, so the comparison inside
			// GetDataSourceNamesOfCurves still sees the previous job.
			this.lastQueuedHistoryParameters = trendHistoryParameters;

			if (dataSourceNamesOfCurves.Count != 0)
			{
				var retrievedData = this.TrendDataService.GetCurveData(
					this.trendViewer.FullName, dataSourceNamesOfCurves, trendHistoryParameters.StartTime,
					trendHistoryParameters.EndTime, trendHistoryParameters.UpdateInterval, trendHistoryParameters.MaxNumberOfValues,
					trendHistoryParameters.IsHistoryMode);

				if (this.IsJobObsolete(trendHistoryParameters))
				{
					return;
				}

				this.AddCurveDataToCache(retrievedData);
			}

			if (this.DoesExistCachedDataForAllCurves(trendHistoryParameters))
			{
				this.UpdateCurvesWithCachedData(trendHistoryParameters);
				return;
			}

			this.TryAddAllForSingleCurve(trendHistoryParameters);
		}

		private bool DoesExistCachedDataForAllCurves(TrendHistoryParameters trendHistoryParameters)
		{
			lock (this.lockObjectTrendHistoryData)
			{
				return this.cachedTrendHistoryData.All(
					curveData => this.AddedDataCoversRange(curveData.Value, trendHistoryParameters));
			}
		}

		/// <summary>
		/// Checks the second entry and the last entry against the range; the first entry is not
		/// checked. Lists with fewer than two entries, or with a null at either checked position,
		/// count as covered.
		/// </summary>
		private bool AddedDataCoversRange(
			IList<ILogData> dataOfOneCurve, TrendHistoryParameters trendHistoryParameters)
		{
			if (dataOfOneCurve.Count <= 1)
			{
				return true;
			}

			var cachedLogItem = dataOfOneCurve[1];
			var lastOrDefaultIfPreBufferCannotBeDeterminedForItem = dataOfOneCurve.LastOrDefault();

			if (lastOrDefaultIfPreBufferCannotBeDeterminedForItem == null)
			{
				return true;
			}
			if (cachedLogItem == null)
			{
				return true;
			}

			return this.IsCoveredByRange(lastOrDefaultIfPreBufferCannotBeDeterminedForItem, trendHistoryParameters)
				   && this.IsCoveredByRange(cachedLogItem, trendHistoryParameters);
		}

		/// <summary>
		/// Both bounds are inclusive.
		/// </summary>
		private bool IsCoveredByRange(ILogData tagValue, TrendHistoryParameters historicalTrendData)
		{
			return tagValue.LogTime >= historicalTrendData.StartTime
				   && tagValue.LogTime <= historicalTrendData.EndTime;
		}

		private void TryAddAllForSingleCurve(TrendHistoryParameters trendHistoryParameters)
		{
			lock (this.lockObjectTrendHistoryData)
			{
				this.cachedTrendHistoryData.Clear();
			}
			ThreadPool.QueueUserWorkItem(this.GetHistoricalDataAndUpdateCurves, trendHistoryParameters);
		}

		/// <summary>
		/// Only visible curves are fetched. On a retry of the same request, names already cached
		/// are skipped; a new request clears the cache so that no stale range mixes in.
		/// </summary>
		private IList<string> GetDataSourceNamesOfCurves(TrendHistoryParameters trendHistoryParameters)
		{
			IList<string> dataSourceNamesOfCurves
				= this.trendViewer.Curves.Where(
					c => c.IsVisible)
					.Select(c => c.DataSourceName).ToList();

			if (trendHistoryParameters.Equals(this.lastQueuedHistoryParameters))
			{
				dataSourceNamesOfCurves = this.RemoveDataSourceNamesWithExistingCachedData(dataSourceNamesOfCurves);
			}
			else
			{
				lock (this.lockObjectTrendHistoryData)
				{
					this.cachedTrendHistoryData.Clear();
				}
			}
			return dataSourceNamesOfCurves;
		}

		private IList<string> RemoveDataSourceNamesWithExistingCachedData(IList<string> dataSourceNamesOfCurves)
		{
			lock (this.lockObjectTrendHistoryData)
			{
                foreach(var valueName in this.cachedTrendHistoryData.Keys)
                {
                    var cachedValueName = this.GetNameOfValue(valueName);
					if(dataSourceNamesOfCurves.Contains(cachedValueName))
					{
					    dataSourceNamesOfCurves.Remove(cachedValueName);
					}
                }
			}
			return dataSourceNamesOfCurves;
		}

		/// <summary>
		/// Turns a cache key back into a curve data-source name. Log items use their full name,
		/// basic tags get the server path prefix, and other types yield an empty string, which
		/// matches no curve.
		/// </summary>
		private string GetNameOfValue(IValue value)
		{
			var name = string.Empty;
			var logItem = value as ILogItem;
			if (logItem != null)
			{
				name = ((ILogItem)value).FullName;
			}
			else if (value is IBasicTag)
			{
				name = "\\Server\\" + ((IName)value).Name;
			}
			return name;
		}

		/// <summary>
		/// The first data stored for a source wins; later results for a key already present are
		/// ignored until the cache is cleared.
		/// </summary>
		private void AddCurveDataToCache(IDictionary<IValue, IList<ILogData>> retrievedData)
		{
			lock (this.lockObjectTrendHistoryData)
			{
                foreach(var dataSourceName in retrievedData.Keys)
                {
					if(!this.cachedTrendHistoryData.ContainsKey(dataSourceName))
					{
					    this.cachedTrendHistoryData[dataSourceName] = retrievedData[dataSourceName];
					}
                }
			}
		}

		/// <summary>
		/// Re-enters itself on the UI thread, then checks obsolescence again, because a newer
		/// request may have been registered while the call was marshalled.
		/// </summary>
		private void UpdateCurvesWithCachedData(TrendHistoryParameters trendHistoryParameters)
		{
			if (PeldevioApplication.InvokeRequired)
			{
				PeldevioApplication.InvokeSynchronized(
					new Action<TrendHistoryParameters>(this.UpdateCurvesWithCachedData), trendHistoryParameters);
				return;
			}

			if (this.IsJobObsolete(trendHistoryParameters))
			{
				return;
			}

			this.UpdateVisibleCurvesWithCachedData(trendHistoryParameters.EndTime);
			// Clearing the registration lets the next request with the same parameters register
			// instead of being rejected as unchanged.
			this.lastRegisteredHistoryParameters = default(TrendHistoryParameters);
			this.IsLoadingHistory = false;
			this.IsLoadingData = false;
			this.UpdateTimeScale(trendHistoryParameters.StartTime, trendHistoryParameters.EndTime);
			this.trendViewer.InvalidateWorkArea();
		}

		/// <summary>
		/// Draws each visible curve from the cache. If a visible curve has no entry, it logs an
		/// error and restarts loading for the last queued request, leaving the remaining curves
		/// undrawn.
		/// </summary>
		private void UpdateVisibleCurvesWithCachedData(DateTime endTime)
		{
			foreach (var curve in this.trendViewer.Curves)
			{
				if (!curve.IsVisible)
				{
					continue;
				}

				IList<ILogData> dataOfOneCurve;
				if (this.cachedTrendHistoryData.TryGetValue(
					curve.DataSource, out dataOfOneCurve))
				{
					curve.UpdateWithHistoricalData(
						dataOfOneCurve, endTime);
					continue;
				}

				log.Error(string.Format(
					PeldevioApplicationFrameworkItem.LogItemIsNullReceivedForCurveWithDataSourceName, curve.DataSourceName));
				this.TryAddAllForSingleCurve(this.lastQueuedHistoryParameters);
				return;
			}
		}

		/// <summary>
		/// Repaints only when the cleared logger feeds one of this chart's curves.
		/// </summary>
		private void OnDataLoggerCleared(object sender, DataLoggerEventArgs e)
		{
			var dataLoggers = this.TrendDataService.GetDataLoggersByDataSourceNames(this.DataSourceNamesOfCurves);
			if (dataLoggers.Select(l => l.Name).Contains(e.DataLoggerName))
			{
				this.InvalidateChart();
			}
		}

		private void UnHookFromTrendDataServiceEvents()
		{
			if (PeldevioDesignerProperties.IsInDesignMode)
			{
				return;
			}

			this.TrendDataService.DataLoggerCleared -= this.OnDataLoggerCleared;
		}

		/// <summary>
		/// Removes the handler from every curve, including curves that never subscribed, which is
		/// harmless for an event.
		/// </summary>
		private void UnhookRepaintEventsForCurves()
		{
			foreach (var curve in this.trendViewer.Curves)
			{
				curve.RepaintNeeded -= this.OnCurveRepaintNeeded;
			}
		}

		private void OnCurveRepaintNeeded(object sender, EventArgs e)
		{
			this.InvalidateChart();
		}

		/// <summary>
		/// Marshals to the UI thread, because the handlers that call it can be raised from other
		/// threads.
		/// </summary>
		private void InvalidateChart()
		{
			if (PeldevioApplication.InvokeRequired)
			{
				PeldevioApplication.InvokeSynchronized(this.InvalidateChart);
				return;
			}

			this.trendViewer.UpdateCurves();
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// A second call returns early, so the handlers are detached only once.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (this.isDisposed)
			{
				return;
			}

			this.UnHookFromTrendDataServiceEvents();
			this.UnhookRepaintEventsForCurves();
			this.isDisposed = true;
		}
	}
}
