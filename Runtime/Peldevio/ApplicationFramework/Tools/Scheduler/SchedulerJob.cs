/*
 * A designer component for a scheduled on/off job. It stores start and stop instants as separate
 * date and time halves, a period, and a duration. It raises Activated or Deactivated and sets
 * Value to 1 or 0. A caller passes the current time to Check. Check tests whether that time falls
 * before Start, or at or after Stop when a stop is enabled. Otherwise it hands the decision to the
 * period-specific Job object that the Period setter creates. Activate and Deactivate flip
 * JobIsActivated at once, but events and Value changes run later through
 * PeldevioApplication.InvokeSynchronized.
 */
using System;
using System.ComponentModel;
using Core.Api.Service;
using Core.Component.Api;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
	[PeldevioDefaultProperty("Value")]
	[EditorBrowsable(EditorBrowsableState.Always)]
	[PropertyPage("Peldevio.ApplicationFramework.Tools.Actions.PropertyPages.ActionsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "ActionsPropertyPageTitle")]
	public class SchedulerJob : ValueConnectionDesignerItemBase, ISchedulerJob, IComponent, IDisposable, INotifyPropertyChanged
	{
		/// <summary>
		/// Delegate type for the callbacks handed to PeldevioApplication.InvokeSynchronized by
		/// Activate and Deactivate.
		/// </summary>
		private delegate void SyncCallback();

		private readonly IDateTimeEditService _dateTimeEditService;

		/// <summary>
		/// Guards only the add and remove accessors of both events; the Fire methods read the
		/// handler fields without taking it.
		/// </summary>
		private readonly object _eventLock;

		private SchedulerJobPeriods _period;

		private DateTime _startDate;

		private DateTime _startTime;

		private DateTime _stopDate;

		private DateTime _stopTime;

		private TimeSpan _duration;

		private EventHandler _activated;

		private EventHandler _deactivated;

		/// <summary>
		/// Period-specific strategy used by Check; the Period setter builds a new instance on every
		/// assignment, even when the value is unchanged.
		/// </summary>
		private Job _job;

		private bool _stopTimeEnabled;

		private bool _jobIsEnded;

		private IScheduler _scheduler;

		private bool _jobIsActivated;

		private string _descriptiveName;

		[PeldevioMappedCFEvent("Activated")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SuppressAuditTraillogging]
		public event EventHandler Activated
		{
			add
			{
				lock (_eventLock)
				{
					_activated = (EventHandler)Delegate.Combine(_activated, value);
				}
			}
			remove
			{
				lock (_eventLock)
				{
					_activated = (EventHandler)Delegate.Remove(_activated, value);
				}
			}
		}

		[PeldevioMappedCFEvent("Deactivated")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SuppressAuditTraillogging]
		public event EventHandler Deactivated
		{
			add
			{
				lock (_eventLock)
				{
					_deactivated = (EventHandler)Delegate.Combine(_deactivated, value);
				}
			}
			remove
			{
				lock (_eventLock)
				{
					_deactivated = (EventHandler)Delegate.Remove(_deactivated, value);
				}
			}
		}

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public IScheduler Scheduler
		{
			get
			{
				return _scheduler;
			}
			set
			{
				_scheduler = value;
			}
		}

		/// <summary>
		/// The owning scheduler acts as this item's parent in the designer base class.
		/// </summary>
		protected override object Parent => Scheduler;

		[PeldevioBrowsable(false)]
		public bool JobIsEnded
		{
			get
			{
				return _jobIsEnded;
			}
			internal set
			{
				_jobIsEnded = value;
			}
		}

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public bool JobIsActivated
		{
			get
			{
				return _jobIsActivated;
			}
			set
			{
				_jobIsActivated = value;
			}
		}

		[PeldevioBrowsable(false)]
		public virtual DateTime Start
		{
			get
			{
				return CombineDateAndTime(StartDate, StartTime);
			}
			set
			{
				// Splits the value. The date half is kept at midnight, and the time half is kept
				// with its date but truncated to whole seconds, so 14:30:15.750 is stored as
				// 14:30:15.
				_startDate = new DateTime(value.Year, value.Month, value.Day);
				_startTime = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second);
				UpdateDescriptiveName();
				base.FirePropertyChanged(StringResolver.Resolve("", 58012));
			}
		}

		[PeldevioBrowsable(false)]
		public DateTime Stop
		{
			get
			{
				return CombineDateAndTime(StopDate, StopTime);
			}
			set
			{
				_stopDate = new DateTime(value.Year, value.Month, value.Day);
				_stopTime = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second);
				UpdateDescriptiveName();
				base.FirePropertyChanged(StringResolver.Resolve("", 63407));
			}
		}

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public virtual DateTime StartDate
		{
			get
			{
				return _startDate;
			}
			set
			{
				_startDate = value;
				// Re-splits through Start, so any time of day carried in the assigned date is
				// dropped, and the name and Start change notifications fire before StartDate's
				// own.
				Start = CombineDateAndTime(_startDate, _startTime);
				base.FirePropertyChanged("StartDate");
			}
		}

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		[PeldevioBrowsable(false)]
		public virtual DateTime StartTime
		{
			get
			{
				return _startTime;
			}
			set
			{
				_startTime = value;
				Start = CombineDateAndTime(_startDate, _startTime);
				base.FirePropertyChanged("StartTime");
			}
		}

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		[PeldevioBrowsable(false)]
		public virtual DateTime StopDate
		{
			get
			{
				return _stopDate;
			}
			set
			{
				_stopDate = value;
				// Same round trip as StartDate, but through Stop.
				Stop = CombineDateAndTime(_stopDate, _stopTime);
				base.FirePropertyChanged("StopDate");
			}
		}

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		[PeldevioBrowsable(false)]
		public virtual DateTime StopTime
		{
			get
			{
				return _stopTime;
			}
			set
			{
				_stopTime = value;
				Stop = CombineDateAndTime(_stopDate, _stopTime);
				base.FirePropertyChanged("StopTime");
			}
		}

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public virtual DayOfWeek Day
		{
			get
			{
				// Derived from the start date, so setting Day moves the dates and keeps both time
				// halves.
				return StartDate.DayOfWeek;
			}
			set
			{
				DateTime dateTime = _dateTimeEditService.LocalTime.Date;
				// Days until the next occurrence of the requested weekday, counting today as zero;
				// adding 7 keeps the difference non-negative before the modulo. Today Wednesday
				// (3), asking Monday (1): (1 - 3 + 7) % 7 = 5 days ahead.
				int daysUntilDay = (value - dateTime.DayOfWeek + 7) % 7;
				// Stop is moved first, then Start copies it, so both instants fall on the same
				// day.
				StopDate = dateTime.AddDays(daysUntilDay);
				StartDate = StopDate;
			}
		}

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public virtual string DescriptiveName
		{
			get
			{
				return _descriptiveName;
			}
			set
			{
				_descriptiveName = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected string FullName => $"{StringResolver.Resolve("", 59524)}.{((RootComponent)this).Name}";

		[PeldevioBrowsable(false)]
		public virtual TimeSpan Duration
		{
			get
			{
				return _duration;
			}
			set
			{
				_duration = value;
				base.FirePropertyChanged("Duration");
			}
		}

		[PeldevioBrowsable(false)]
		public virtual SchedulerJobPeriods Period
		{
			get
			{
				return _period;
			}
			set
			{
				_period = value;
				// An unlisted period value leaves _job null.
				switch (_period)
				{
				case SchedulerJobPeriods.Once:
					_job = new OnceJob(this);
					break;
				case SchedulerJobPeriods.EveryMinute:
					_job = new EveryMinuteJob(this);
					break;
				case SchedulerJobPeriods.EveryHour:
					_job = new EveryHourJob(this);
					break;
				case SchedulerJobPeriods.EveryDay:
					_job = new DailyJob(this);
					break;
				case SchedulerJobPeriods.Weekly:
					_job = new WeeklyJob(this);
					break;
				case SchedulerJobPeriods.Monthly:
					_job = new MonthlyJob(this);
					break;
				case SchedulerJobPeriods.Yearly:
					_job = new YearlyJob(this);
					break;
				default:
					_job = null;
					break;
				}
				// Rebuilt here because the name's prefix depends on whether the period is
				// EveryDay.
				UpdateDescriptiveName();
				base.FirePropertyChanged("Period");
			}
		}

		[PeldevioBrowsable(false)]
		public virtual bool StopTimeEnabled
		{
			get
			{
				return _stopTimeEnabled;
			}
			set
			{
				_stopTimeEnabled = value;
				base.FirePropertyChanged("StopTimeEnabled");
			}
		}

		string ISchedulerJob.Name
		{
			get
			{
				return ((RootComponent)this).Name;
			}
			set
			{
				((RootComponent)this).Name = value;
			}
		}

		SchedulerJobPeriods ISchedulerJob.Period
		{
			get
			{
				return Period;
			}
			set
			{
				Period = value;
			}
		}

		DateTime ISchedulerJob.StartDate
		{
			get
			{
				return StartDate;
			}
			set
			{
				StartDate = value;
			}
		}

		DateTime ISchedulerJob.StartTime
		{
			get
			{
				return StartTime;
			}
			set
			{
				StartTime = value;
			}
		}

		DateTime ISchedulerJob.StopDate
		{
			get
			{
				return StopDate;
			}
			set
			{
				StopDate = value;
			}
		}

		DateTime ISchedulerJob.StopTime
		{
			get
			{
				return StopTime;
			}
			set
			{
				StopTime = value;
			}
		}

		TimeSpan ISchedulerJob.Duration
		{
			get
			{
				return Duration;
			}
			set
			{
				Duration = value;
			}
		}

		void ISchedulerJob.Check(DateTime now)
		{
			Check(now);
		}

		string ISchedulerJob.ActionName
		{
			get
			{
				return base.ActionName;
			}
			set
			{
				base.ActionName = value;
			}
		}

		bool ISchedulerJob.StopTimeEnabled
		{
			get
			{
				return StopTimeEnabled;
			}
			set
			{
				StopTimeEnabled = value;
			}
		}

		/// <summary>
		/// Resolves the date-time service from the global service container and delegates to the
		/// injecting constructor.
		/// </summary>
		public SchedulerJob()
			: this(ServiceContainerCF.GetService<IDateTimeEditService>())
		{
		}

		public SchedulerJob(IDateTimeEditService dateTimeEditService)
		{
			_dateTimeEditService = dateTimeEditService;
			JobIsActivated = false;
			_eventLock = new object();
			// All four halves must be set before Period is assigned, because the Period setter
			// calls UpdateDescriptiveName, which reads them. Start and Stop begin equal at the
			// current local time.
			DateTime localTime = dateTimeEditService.LocalTime;
			_startDate = localTime;
			_startTime = localTime;
			_stopDate = localTime;
			_stopTime = localTime;
			Period = SchedulerJobPeriods.Once;
			// Default duration of five seconds.
			_duration = new TimeSpan(0, 0, 5);
			_stopTimeEnabled = false;
			_jobIsEnded = false;
			// Overwrites the name built during the Period assignment, so it stays empty until
			// Start, Stop or Period is next set.
			DescriptiveName = string.Empty;
		}

		/// <summary>
		/// Day from the first argument and hour, minute and second from the second; sub-second
		/// parts are lost.
		/// </summary>
		private DateTime CombineDateAndTime(DateTime date, DateTime time)
		{
			return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
		}

		/// <summary>
		/// Outside the window, only an active job is turned off here. Inside the window, the
		/// strategy decides: TryDeactivate when active, TryActivate otherwise.
		/// </summary>
		public virtual void Check(DateTime now)
		{
			if (IsOutsideSchedule(now))
			{
				if (JobIsActivated)
				{
					Deactivate();
				}
			}
			else if (JobIsActivated)
			{
				_job.TryDeactivate(now);
			}
			else
			{
				_job.TryActivate(now);
			}
		}

		/// <summary>
		/// With Start 08:00 and Stop 17:00 enabled: 07:59 is outside, 12:00 is inside, and 17:00 is
		/// outside and marks the job ended. With the stop disabled, there is no upper bound.
		/// </summary>
		private bool IsOutsideSchedule(DateTime now)
		{
			if (now < Start)
			{
				return true;
			}
			if (!StopTimeEnabled)
			{
				return false;
			}
			if (now >= Stop)
			{
				// Side effect of the check: this method only ever sets the flag and never clears
				// it.
				_jobIsEnded = true;
				return true;
			}
			return false;
		}

		public void Activate()
		{
			// The flag is set before the synchronized callback is queued, so a following Check
			// already treats the job as active.
			JobIsActivated = true;
			PeldevioApplication.InvokeSynchronized(new SyncCallback(OnActivateSynchronized));
		}

		public void Deactivate()
		{
			JobIsActivated = false;
			PeldevioApplication.InvokeSynchronized(new SyncCallback(OnDeactivateSynchronized));
		}

		private void OnActivateSynchronized()
		{
			// Handlers run before Value changes, so they still see the previous Value.
			FireActivated();
			Value = 1;
		}

		private void OnDeactivateSynchronized()
		{
			FireDeactivated();
			Value = 0;
		}

		private void FireActivated()
		{
			if (this._activated != null)
			{
				this._activated(this, EventArgs.Empty);
			}
		}

		private void FireDeactivated()
		{
			if (this._deactivated != null)
			{
				this._deactivated(this, EventArgs.Empty);
			}
		}

		private void UpdateDescriptiveName()
		{
			// A resolved string is removed from both long-time strings and then placed once in
			// front. Stop time is included even when StopTimeEnabled is false.
			string text = StringResolver.Resolve("", 60479) + StartTime.ToLongTimeString().Replace(StringResolver.Resolve("", 60479), "") + " - " + StopTime.ToLongTimeString().Replace(StringResolver.Resolve("", 60479), "");
			// The prefix is the period name for EveryDay and the start date's weekday for every
			// other period.
			DescriptiveName = ((Period == SchedulerJobPeriods.EveryDay) ? Period.ToString() : Day.ToString()) + text;
		}
	}
}
