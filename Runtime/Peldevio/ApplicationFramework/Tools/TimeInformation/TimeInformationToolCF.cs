/*
 * Publishes the current local date and time as read-only system tags. Init builds one tag
 * description per component, each a WORD starting at 0 except the combined date-time tag, and
 * subscribes to the OPC client's ControllersInitialized event. When that event fires outside
 * design mode, a one-shot timer calls UpdateTimeTags a second later. That callback writes all
 * eight tags from a single clock reading and then re-arms the timer for another second. Stop and
 * the re-arming share timerLock, so a callback that finishes after Stop finds a null timer and
 * does not restart it.
 */
using Core.Api.Lifecycle;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.SystemTag;
using System;
using System.Threading;

namespace Peldevio.ApplicationFramework.Tools.TimeInformation
{
	public class TimeInformationToolCF : ToolBase, Core.Api.Lifecycle.IStoppable
	{
		/// <summary>
		/// Due time of each timer run. The timer is re-armed only after the tags are written, so
		/// the spacing is one second plus the update time and ticks never overlap.
		/// </summary>
		private readonly TimeSpan WaitTimeBetweenTagUpdatesInMS = TimeSpan.FromSeconds(1);

		/// <summary>
		/// Minus one millisecond is Timeout.Infinite as a period, so each Change arms the timer for
		/// a single callback only.
		/// </summary>
		private readonly TimeSpan IntervalTimeBetweenTagUpdatesInMS = TimeSpan.FromMilliseconds(-1);

		private readonly Core.Api.Utilities.ILazy<IDateTimeEditService> dateTimeEditService;

		private ISystemTagServiceCF systemTagServiceCF;

		private Timer timeInformationTimer;

		/// <summary>
		/// Guards timeInformationTimer between Stop, which disposes and nulls it, and
		/// UpdateTimeTags, which re-arms it.
		/// </summary>
		private readonly object timerLock = new object();

		protected SystemTagInfo SecondTimeTagInfo { get; private set; }

		protected SystemTagInfo MinuteTimeTagInfo { get; private set; }

		protected SystemTagInfo HourTimeTagInfo { get; private set; }

		protected SystemTagInfo DayDateTagInfo { get; private set; }

		protected SystemTagInfo MonthDateTagInfo { get; private set; }

		protected SystemTagInfo YearDateTagInfo { get; private set; }

		protected SystemTagInfo DayOfWeekDateTagInfo { get; private set; }

		protected SystemTagInfo DateTimeTagInfo { get; private set; }

		public TimeInformationToolCF()
			: this(
				ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
		{
		}

		public TimeInformationToolCF(
			ILazy<IDateTimeEditService> dateTimeEditService)
		{
			Assert.IsNotNull(dateTimeEditService, nameof(dateTimeEditService));

			this.dateTimeEditService = dateTimeEditService;
		}

		/// <summary>
		/// Resolved on first use, which is normally inside the timer callback, and cached
		/// afterwards.
		/// </summary>
		private ISystemTagServiceCF SystemTagServiceCF
		{
			get
			{
				if (this.systemTagServiceCF == null)
				{
					this.systemTagServiceCF = GetService<ISystemTagServiceCF>();
				}
				return this.systemTagServiceCF;
			}
		}

		protected override void Init()
		{
			base.Init();

			IOpcClientServiceCF opcClientServiceCF = null;
			Name = @"TimeInformationTool";
			this.SecondTimeTagInfo = new SystemTagInfo(
				TextsCF.SystemTagSecondName,
				@"T_SecondTimeTag",
				TextsCF.SystemTagSecondDescription,
				TextsCF.SystemTagTimeCategory,
				Interop.DataSource.BEDATATYPE.BEDATATYPE_WORD,
				1,
				Core.Api.DataSource.AccessRights.Read,
				(short)0);

			this.MinuteTimeTagInfo = new SystemTagInfo(
				TextsCF.SystemTagMinuteName,
				@"T_MinuteTimeTag",
				TextsCF.SystemTagMinuteDescription,
				TextsCF.SystemTagTimeCategory,
				Interop.DataSource.BEDATATYPE.BEDATATYPE_WORD,
				1,
				Core.Api.DataSource.AccessRights.Read,
				(short)0);

			this.HourTimeTagInfo = new SystemTagInfo(
				TextsCF.SystemTagHourName,
				@"T_HourTimeTag",
				TextsCF.SystemTagHourDescription,
				TextsCF.SystemTagTimeCategory,
				Interop.DataSource.BEDATATYPE.BEDATATYPE_WORD,
				1,
				Core.Api.DataSource.AccessRights.Read,
				(short)0);

			this.DayDateTagInfo = new SystemTagInfo(
				TextsCF.SystemTagDayName,
				@"T_DayDateTag",
				TextsCF.SystemTagDayDescription,
				TextsCF.SystemTagTimeCategory,
				Interop.DataSource.BEDATATYPE.BEDATATYPE_WORD,
				1,
				Core.Api.DataSource.AccessRights.Read,
				(short)0);

			this.MonthDateTagInfo = new SystemTagInfo(
				TextsCF.SystemTagMonthName,
				@"T_MonthDateTag",
				TextsCF.SystemTagMonthDescription,
				TextsCF.SystemTagTimeCategory,
				Interop.DataSource.BEDATATYPE.BEDATATYPE_WORD,
				1,
				Core.Api.DataSource.AccessRights.Read,
				(short)0);

			this.YearDateTagInfo = new SystemTagInfo(
				TextsCF.SystemTagYearName,
				@"T_YearDateTag",
				TextsCF.SystemTagYearDescription,
				TextsCF.SystemTagTimeCategory,
				Interop.DataSource.BEDATATYPE.BEDATATYPE_WORD,
				1,
				Core.Api.DataSource.AccessRights.Read,
				(short)0);

			this.DayOfWeekDateTagInfo = new SystemTagInfo(
				TextsCF.SystemTagDayOfWeekName,
				@"T_DayOfWeekDateTag",
				TextsCF.SystemTagDayOfWeekDescription,
				TextsCF.SystemTagTimeCategory,
				Interop.DataSource.BEDATATYPE.BEDATATYPE_WORD,
				1,
				Core.Api.DataSource.AccessRights.Read,
				(short)0);

			// Unlike the WORD tags, this one starts with the current local time, which forces the
			// lazy date-time service to resolve during Init.
			this.DateTimeTagInfo = new SystemTagInfo(
				TextsCF.SystemTagDateTimeName,
				@"T_DateTimeTag",
				TextsCF.SystemTagDateTimeDescription,
				TextsCF.SystemTagTimeCategory,
				Interop.DataSource.BEDATATYPE.DT,
				1,
				Core.Api.DataSource.AccessRights.Read,
				this.dateTimeEditService.Value.LocalTime);

			opcClientServiceCF = ServiceContainerCF.GetService<IOpcClientServiceCF>();
			// Without the service or in design mode no handler is attached, so the timer is never
			// started and the tags keep their initial values.
			if (opcClientServiceCF != null && PeldevioDesignerProperties.IsInDesignMode == false)
			{
				opcClientServiceCF.ControllersInitialized += this.OpcClientServiceCF_ControllersInitialized;
			}
		}

		private void OpcClientServiceCF_ControllersInitialized(object sender, EventArgs e)
		{
			this.StartTimeInformationUpdate();
		}

		protected override void Stop()
		{
			lock (this.timerLock)
			{
				if (this.timeInformationTimer != null)
				{
					// Setting both due time and period to infinite stops further callbacks before
					// the timer is released.
					this.timeInformationTimer.Change(-1, -1);
					this.timeInformationTimer.Dispose();
					this.timeInformationTimer = null;
				}
			}
			base.Stop();
		}

		private void StartTimeInformationUpdate()
		{
			if (PeldevioDesignerProperties.IsInDesignMode)
			{
				return;
			}
			// Created without taking timerLock; the first callback comes one second later, after
			// the field has been assigned.
			this.timeInformationTimer = new Timer(
				new TimerCallback(this.UpdateTimeTags),
				null,
				this.WaitTimeBetweenTagUpdatesInMS,
				this.IntervalTimeBetweenTagUpdatesInMS);
		}

		private void UpdateTimeTags(object state)
		{
			this.UpdateDateTimeVariables();
			lock (this.timerLock)
			{
				// The null check covers a Stop that ran while UpdateDateTimeVariables was writing:
				// that update still completes, but no further run is scheduled.
				this.timeInformationTimer?.Change(this.WaitTimeBetweenTagUpdatesInMS, this.IntervalTimeBetweenTagUpdatesInMS);
			}
		}

		private void UpdateDateTimeVariables()
		{
			// Reading the clock once keeps all eight tags consistent, so at 23:59:59.9, for
			// example, the minute and day tags cannot straddle midnight.
			var now = this.dateTimeEditService.Value.LocalTime;
			this.SystemTagServiceCF.UpdateSystemTags(this.DateTimeTagInfo, now, false);
			this.SystemTagServiceCF.UpdateSystemTags(this.YearDateTagInfo, (short)now.Year, false);
			this.SystemTagServiceCF.UpdateSystemTags(this.MonthDateTagInfo, (short)now.Month, false);
			this.SystemTagServiceCF.UpdateSystemTags(this.DayDateTagInfo, (short)now.Day, false);
			// DayOfWeek counts Sunday as 0, so this tag runs from 1 for Sunday to 7 for Saturday.
			this.SystemTagServiceCF.UpdateSystemTags(this.DayOfWeekDateTagInfo, (short)now.DayOfWeek + 1, false);
			this.SystemTagServiceCF.UpdateSystemTags(this.HourTimeTagInfo, (short)now.Hour, false);
			this.SystemTagServiceCF.UpdateSystemTags(this.MinuteTimeTagInfo, (short)now.Minute, false);
			this.SystemTagServiceCF.UpdateSystemTags(this.SecondTimeTagInfo, (short)now.Second, false);
		}

		/// <summary>
		/// Explicit IStoppable implementation that forwards to the protected Stop override, so
		/// outside callers get the same timer shutdown.
		/// </summary>
		void IStoppable.Stop()
		{
			Stop();
		}
	}
}
