/*
 * Represents one alarm distribution route: it decides whether an incoming alarm event passes the
 * route's state flags, regex name and text filters and time-of-day schedule, and then hands the
 * event to a distributor for each email receiver. SupportsAlarmEvent does the filtering and
 * RouteMessage does the sending; the two are separate calls, and RouteMessage does not check the
 * filters itself. Distributors are looked up on each send through the global reference service.
 * The route subscribes to each distributor's MessageSent once per distributor name, and re-raises
 * those notifications to its own listeners with itself as sender. Property setters raise
 * PropertyChanged through a shared helper, and array-typed properties give XmlSerializer a flat
 * form of the receiver and scheduler job lists.
 */
#region

using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;

using Core.Api.Feature;
using Core.Api.GlobalReference;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;

using Peldevio.ApplicationFramework.Common.AlarmDistributorServer;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.Scheduler;

using Core.Api.Service;

#endregion

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer
{
	public class Route : IRoute, IRouteState, IProtectableItem, IPublic, IProjectGuid, IDisposable, INotifyPropertyChanged
	{

		#region Private Constants

		/// <summary>
		/// Prefix of generated scheduler job names; GetSchedulerJobName also uses its length as the
		/// offset where the numeric suffix starts.
		/// </summary>
		private const string c_schedulerJobs = "SchedulerJobs";

		#endregion

		#region Private Members

		private int m_ID;
		private string m_name;
		private string m_strFilterAlarmItemDisplayName;
		private string m_strFilterAlarmGroupName;
		private string m_strFilterAlarmItemDisplayText;
		/// <summary>
		/// Backing delegate for MessageSent, changed only through the compare-and-swap loops in the
		/// event accessors, so adds and removes from several threads don't overwrite each other.
		/// </summary>
		private EventHandler<DistributionInfoEventArgs> m_messageSentHandlers;
		private BindingList<IReceiver> m_receivers;
		private readonly NotifyPropertyChangedHelperCF m_notifyPropertyChangedHelper;
		private bool m_activeStateEnabled;
		private bool m_inactiveStateEnabled;
		private bool m_acknowledgeStateEnabled;
		private bool m_normalStateEnabled;
		/// <summary>
		/// Set by RouteMessage directly on the field, which raises no PropertyChanged; only the
		/// public setter notifies.
		/// </summary>
		private bool m_blnDistributionComplete;
		private readonly BindingList<ISchedulerJob> m_schedulerJobs;
		/// <summary>
		/// Changed only through Interlocked in the MessageSentListenerCount setter.
		/// </summary>
		private int m_distributionCount;
		private RouteAction m_routeAction;
		/// <summary>
		/// Guards m_DistributionBinding, which RouteMessage may check and fill from concurrent
		/// calls.
		/// </summary>
		private readonly object m_lock;
		/// <summary>
		/// Names of distributors this route has already subscribed to, used as a set (key and value
		/// are both the name), so OnMessageSent is attached only once per distributor name.
		/// </summary>
		private readonly Dictionary<string, string> m_DistributionBinding;

		/// <summary>
		/// Lazy handles, so the services are resolved on first use rather than at construction.
		/// </summary>
		private readonly ILazy<IGlobalReferenceService> m_globalReferenceService;
		private readonly ILazy<IFeatureSecurityService> m_featureSecurityService;

		private Guid m_projectGuid;
		private bool m_isPublic;
		#endregion

		#region Constructor

		/// <summary>
		/// Resolves both services from the service container; the other constructors chain through
		/// here.
		/// </summary>
		public Route()
			: this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(), ServiceContainerCF.GetServiceLazy<IFeatureSecurityService>())
		{
			
		}

		public Route(ILazy<IGlobalReferenceService> globalReferenceService, ILazy<IFeatureSecurityService> featureSecurityService)
		{
			// Only the global reference service is asserted; it is needed for every distributor
			// lookup, while the feature security service is stored unchecked.
			Assert.IsNotNull(globalReferenceService, Description_Resources.LibraryCannotBeNull);
			m_globalReferenceService = globalReferenceService;
			m_featureSecurityService = featureSecurityService;
			m_notifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
			m_receivers = new BindingList<IReceiver>();
			m_schedulerJobs = new BindingList<ISchedulerJob>();
			// Defaults: only the active state passes FilterStates; inactive, acknowledge and
			// normal start false until set.
			m_activeStateEnabled = true;
			m_blnDistributionComplete = false;
			m_distributionCount = 0;

			m_strFilterAlarmItemDisplayName = string.Empty;
			m_strFilterAlarmGroupName = string.Empty;
			m_strFilterAlarmItemDisplayText = string.Empty;
			m_lock = new object();
			m_DistributionBinding = new Dictionary<string, string>();

			IsPublic = true;
			// Hooks the scheduler list's ListChanged so any add, remove or item change raises the
			// scheduler PropertyChanged.
			InitializeSchedulerJobsBindingList();
		}

		

		public Route(string name)
			: this()
		{
			m_name = name;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="id">The id of the Route</param>
		public Route(int id)
			: this()
		{
			m_ID = id;
		}

		#endregion

		#region Public Properties

		[XmlAttribute]
		public int Id
		{
			get { return m_ID; }
			set
			{
				// Equal values return early so bindings get no change notification when nothing
				// changed.
				if (m_ID == value)
				{
					return;
				}

				m_ID = value;
				m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyId);
			}
		}

		public string Name
		{
			get { return m_name; }
			set
			{
				// Blank or whitespace-only names are ignored and the old name is kept; a null
				// value reaches Trim only when it differs from the current name.
				if (m_name == value || value.Trim() == string.Empty)
				{
					return;
				}

				m_name = value;
				m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyName);
			}
		}

		public string FilterAlarmItemDisplayName
		{
			get { return m_strFilterAlarmItemDisplayName; }
			set
			{
				if (m_strFilterAlarmItemDisplayName == value)
				{
					return;
				}
				m_strFilterAlarmItemDisplayName = value;
				m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyFilterItemName);
			}
		}

		public string FilterAlarmGroupName
		{
			get { return m_strFilterAlarmGroupName; }
			set
			{
				if (m_strFilterAlarmGroupName == value)
				{
					return;
				}
				m_strFilterAlarmGroupName = value;
				m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyFilterGroupName);
			}
		}

		public string FilterAlarmItemDisplayText
		{
			get { return m_strFilterAlarmItemDisplayText; }
			set
			{
				if (m_strFilterAlarmItemDisplayText == value)
				{
					return;
				}
				m_strFilterAlarmItemDisplayText = value;
				m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyFilterDisplayText);
			}
		}

		public bool ActiveStateEnabled
		{
			get { return m_activeStateEnabled; }
			set
			{
				if (m_activeStateEnabled == value)
				{
					return;
				}

				m_activeStateEnabled = value;
				m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyStateActive);
			}
		}

		public bool InactiveStateEnabled
		{
			get { return m_inactiveStateEnabled; }
			set
			{
				if (m_inactiveStateEnabled == value)
				{
					return;
				}

				m_inactiveStateEnabled = value;
				m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyStateInactive);
			}
		}

		public bool AcknowledgeStateEnabled
		{
			get { return m_acknowledgeStateEnabled; }
			set
			{
				if (m_acknowledgeStateEnabled == value)
				{
					return;
				}

				m_acknowledgeStateEnabled = value;
				m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyStateAcknowledge);
			}
		}

		public bool NormalStateEnabled
		{
			get { return m_normalStateEnabled; }
			set
			{
				if (m_normalStateEnabled == value)
				{
					return;
				}

				m_normalStateEnabled = value;
				m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyStateNormal);
			}
		}

		public RouteAction RouteAction
		{
			get { return m_routeAction; }
			set
			{
				// Unlike the other setters, this one raises no PropertyChanged.
				if (m_routeAction == value)
				{
					return;
				}
				m_routeAction = value;
			}
		}

		/// <summary>
		/// Each read looks the server up again by library name through the global reference
		/// service; the result may be null.
		/// </summary>
		private IAlarmDistributorServer AlarmDistributorServer
		{
			get
			{
				return m_globalReferenceService.Value.GetObject<IAlarmDistributorServer>(Description_Resources.GetString_ToolsCoreLibraryName);
			}
		}

		private IDistributorFactory AlarmDistributorFactory
		{
			get
			{
				// Returns null when no server is registered, which makes RouteMessage return
				// without sending.
				if (AlarmDistributorServer == null)
				{
					return null;
				}
				return AlarmDistributorServer.DistributorFactory;
			}
		}

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public bool DistributionComplete
		{
			get { return m_blnDistributionComplete; }
			set
			{
				if (m_blnDistributionComplete == value)
					return;
				m_blnDistributionComplete = value;
				m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_ReceiverDistributionComplete);
			}
		}

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public int MessageSentListenerCount
		{
			// Moves the count by one step toward the new value, whatever the gap: setting 5 when
			// the count is 2 leaves it at 3.
			get { return m_distributionCount; }
			set
			{
				if (m_distributionCount == value)
					return;
				if (value > m_distributionCount)
				{
					System.Threading.Interlocked.Increment(ref m_distributionCount);
				}
				else
				{
					System.Threading.Interlocked.Decrement(ref m_distributionCount);
				}
				m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyDistributionCount);
			}
		}

		/// <summary>
		/// Replacing the list swaps the reference only; items in the old list are not copied.
		/// </summary>
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public virtual BindingList<IReceiver> Receivers
		{
			get
			{
				return m_receivers;
			}
			set
			{
				if (m_receivers == value)
					return;
				m_receivers = value;
				m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyReceivers);
			}
		}

		/// <summary>
		/// The list of receiver to serialize
		/// </summary>
		[XmlArrayItem(typeof(EmailReceiver))]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
		public Receiver[] ReceiverArray
		{
			// Each receiver is cast to Receiver, so a receiver of another type throws
			// InvalidCastException here.
			get
			{
				//Collect all receivers
				var receiverList = new List<Receiver>();
				foreach (var receiver in Receivers)
				{
					receiverList.Add((Receiver) receiver);
				}
				return receiverList.ToArray();
			}
			set
			{
				// Clears first so that deserialization replaces the current receivers rather than
				// appending to them.
				Receivers.Clear();

				var receivers = value;

				for (int i = 0; i < receivers.Length; i++)
				{
					var receiver = receivers[i];
					Receivers.Add(receiver);
				}
			}
		}

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public BindingList<ISchedulerJob> SchedulerJobs
		{
			get { return m_schedulerJobs; }
			set
			{
				// Appends each given job to the existing readonly list without clearing it; each
				// Add also fires ListChanged, and the final notification follows that.
				foreach (var schedulerJob in value)
				{
					m_schedulerJobs.Add(schedulerJob);
				}
				m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyScheduler);
			}
		}

		/// <summary>
		/// Scheduler Jobs property for serialization
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
		public SchedulerJobSerializable[] SchedulerJobArray
		{
			get
			{
				ISchedulerJobBase jobBase = null;
				// BindingList is not serializable
				var jobList = new List<ISchedulerJobBase>();
				// Iterates a copy of the list so that changes to SchedulerJobs during the loop
				// don't break the enumeration.
				foreach (var schedulerJob in new List<ISchedulerJob>(SchedulerJobs))
				{
					jobBase = new SchedulerJobSerializable();

					jobBase.Name = schedulerJob.Name;
					// The period is stored as its enum name so the setter can parse it back.
					jobBase.Period = schedulerJob.Period.ToString();
					jobBase.StartTime = schedulerJob.StartTime;
					jobBase.StopTime = schedulerJob.StopTime;
					jobBase.Day = schedulerJob.Day;

					jobList.Add(jobBase);
				}
				// Every element was built as SchedulerJobSerializable above, so the cast back to
				// that type always succeeds.
				return jobList.ConvertAll<SchedulerJobSerializable>(jobSerial => (SchedulerJobSerializable)jobSerial).ToArray();
			}
			set
			{
				// Clear and each Add raise ListChanged, so OnSchedulerJobChanged fires a scheduler
				// PropertyChanged for every restored job.
				SchedulerJobs.Clear();

				var schedulerJobs = value;

				for (int i = 0; i < schedulerJobs.Length; i++)
				{
					var schedulerJobSerial = schedulerJobs[i];

					// Period is parsed case-insensitively; an unknown name makes Enum.Parse throw
					// ArgumentException and stops the restore part-way.
					var schedulerJobTemp = new SchedulerJob()
						{
							Name = schedulerJobSerial.Name,
							Period = (SchedulerJobPeriods)Enum.Parse(typeof(SchedulerJobPeriods), schedulerJobSerial.Period, true),
							StartTime = schedulerJobSerial.StartTime,
							StopTime = schedulerJobSerial.StopTime,
							Day = schedulerJobSerial.Day
						};

					SchedulerJobs.Add(schedulerJobTemp);
				}
			}
		}
		#endregion

		#region Protected Properties

		/// <summary>
		/// Lock-free event storage: each accessor reads the current delegate, builds the combined
		/// or reduced one, and swaps it in with CompareExchange only if the field still holds the
		/// value read.
		/// </summary>
		protected event EventHandler<DistributionInfoEventArgs> m_MessageSent
		{
			add
			{
				var eventHandlerCopy = m_messageSentHandlers;

				EventHandler<DistributionInfoEventArgs> currentEventHandler;

				do
				{
					currentEventHandler = eventHandlerCopy;

					var newEventHandler = (EventHandler<DistributionInfoEventArgs>)Delegate.Combine(currentEventHandler, value);

					// CompareExchange returns the value the field held; if another thread changed
					// it meanwhile, the loop retries with that newer delegate.
					eventHandlerCopy = Interlocked.CompareExchange(ref m_messageSentHandlers, newEventHandler, currentEventHandler);

				} while (!ReferenceEquals(currentEventHandler, eventHandlerCopy));
			}
			remove
			{
				var eventHandlerCopy = m_messageSentHandlers;

				EventHandler<DistributionInfoEventArgs> currentEventHandler;

				do
				{
					currentEventHandler = eventHandlerCopy;

					var newEventHandler = (EventHandler<DistributionInfoEventArgs>)Delegate.Remove(currentEventHandler, value);

					eventHandlerCopy = Interlocked.CompareExchange(ref m_messageSentHandlers, newEventHandler, currentEventHandler);

				} while (!ReferenceEquals(currentEventHandler, eventHandlerCopy));
			}
		}

		/// <summary>
		/// Forwards to the lock-free accessors, and IRoute.MessageSent forwards here, so all
		/// subscriptions end in m_messageSentHandlers.
		/// </summary>
		protected event EventHandler<DistributionInfoEventArgs> MessageSent
		{
			add { m_MessageSent += value; }
			remove { m_MessageSent -= value; }
		}

		#endregion

		#region Private Methods

		private void InitializeSchedulerJobsBindingList()
		{
			m_schedulerJobs.RaiseListChangedEvents = true;
			m_schedulerJobs.ListChanged += OnSchedulerJobChanged;
		}

		/// <summary>
		/// Undoes InitializeSchedulerJobsBindingList; called from Dispose.
		/// </summary>
		private void UninitializeSchedulerJobsBindingList()
		{
			m_schedulerJobs.ListChanged -= OnSchedulerJobChanged;
		}

		private void OnSchedulerJobChanged(object sender, ListChangedEventArgs e)
		{
			m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyScheduler);
		}

		/// <summary>
		/// Adding to SchedulerJobs already triggers OnSchedulerJobChanged, so callers see two
		/// scheduler notifications per job.
		/// </summary>
		private void AddSchedulerJob(string name, SchedulerJobPeriods period, DayOfWeek day, DateTime startTime, DateTime stopTime)
		{
			ISchedulerJob schedulerJob = new SchedulerJob()
				{
					Name = name,
					Period = period,
					Day = day,
					StartTime = startTime,
					StopTime = stopTime
				};

			SchedulerJobs.Add(schedulerJob);
			m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyScheduler);
		}

		private bool DeleteSchedulerJobFromList(ISchedulerJob schedulerJob)
		{
			// Returns false and raises nothing when the job isn't in the list; a removal notifies
			// twice, once through ListChanged and once here.
			if (!SchedulerJobs.Remove(schedulerJob))
			{
				return false;
			}
			m_notifyPropertyChangedHelper.FirePropertyChanged(Description_Resources.GetString_PropertyScheduler);
			return true;
		}

		private string GetSchedulerJobName()
		{
			if (SchedulerJobs.Count > 0)
			{
				// Takes the last job's name, drops the prefix and adds one to the number left: a
				// last job named SchedulerJobs4 gives SchedulerJobs5. A last name that is shorter
				// than the prefix, or whose rest isn't a number, throws.
				int number = Convert.ToInt32(SchedulerJobs[SchedulerJobs.Count - 1].Name.Substring(c_schedulerJobs.Length)) + 1;
				return c_schedulerJobs + number;
			}
			// An empty list yields the prefix followed by 0.
			return c_schedulerJobs + 0;
		}

		/// <summary>
		/// Sends the event to every email receiver in list order; it does no filtering, so callers
		/// are expected to check SupportsAlarmEvent first.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		protected virtual void RouteMessage(ITransferAlarmEvent transferAlarmEvent)
		{
			if (AlarmDistributorFactory == null)
			{
				return;
			}

			// Cleared before sending and set again only when the last receiver has been handed to
			// a distributor.
			m_blnDistributionComplete = false;

			// Only EmailReceiver instances are routed; other receiver types in the list are
			// skipped.
			List<IReceiver> receivers = GetReceivers();

			for (int i = 0; i < receivers.Count; i++)
			{
				// The factory property repeats the server lookup on every iteration; receivers
				// without a distributor are skipped.
				var distributor = AlarmDistributorFactory.GetDistributor(receivers[i]);

				if (distributor == null)
					continue;

				object l = m_lock;

				lock (l)
				{
					// Keyed by distributor name, so a second distributor instance with a name
					// already seen is not subscribed.
					if (!m_DistributionBinding.ContainsKey(distributor.Name))
					{
						distributor.MessageSent += OnMessageSent;
						m_DistributionBinding.Add(distributor.Name, distributor.Name);
					}
				}

				distributor.SendMessage(receivers[i], transferAlarmEvent);

				// If the last receiver's distributor is null, the continue above skips this check
				// and the flag stays false.
				if (IsLastDistribution(i))
					m_blnDistributionComplete = true;
			}
		}

		private List<IReceiver> GetReceivers()
		{
			return Receivers.Where(receiver => receiver is EmailReceiver).ToList();
		}

		/// <summary>
		/// Re-raises distributor notifications with this route as sender; notifications from
		/// senders that are not Distributor are dropped.
		/// </summary>
		private void OnMessageSent(object sender, DistributionInfoEventArgs e)
		{
			if (!(sender is Distributor))
				return;
			FireMessageSentEvent(e);
		}

		/// <summary>
		/// Compares against a freshly filtered receiver count, which is the same as the loop bound
		/// in RouteMessage while Receivers is unchanged.
		/// </summary>
		private bool IsLastDistribution(int i)
		{
			return i == GetReceivers().Count - 1;
		}

		/// <summary>
		/// The filter is used as a regular expression after lowercasing both it and the event text,
		/// so matching ignores case; an empty filter matches any name.
		/// </summary>
		private bool MatchesAlarmItemDisplayNameFilter(ITransferAlarmEvent transferAlarmEvent)
		{
			if(FilterContainsWildcards(m_strFilterAlarmItemDisplayName)) 
				return false;

			// An invalid pattern makes the Regex constructor throw ArgumentException.
			Regex regexFilter = new Regex(m_strFilterAlarmItemDisplayName.ToLower());
			return regexFilter.IsMatch(transferAlarmEvent.AlarmItemDisplayName.ToLower());
		}

		private bool MatchesAlarmGroupNameFilter(ITransferAlarmEvent transferAlarmEvent)
		{
			if(FilterContainsWildcards(m_strFilterAlarmGroupName)) 
				return false;

			Regex regexFilter = new Regex(m_strFilterAlarmGroupName.ToLower());
			return regexFilter.IsMatch(transferAlarmEvent.AlarmGroupName.ToLower());
		}

		private bool MatchesAlarmItemDisplayTextFilter(ITransferAlarmEvent transferAlarmEvent)
		{
			if (FilterContainsWildcards(m_strFilterAlarmItemDisplayText))
				return false;

			Regex regexFilter = new Regex(m_strFilterAlarmItemDisplayText.ToLower());
			return regexFilter.IsMatch(transferAlarmEvent.Text.ToLower());
		}

		/// <summary>
		/// Returns true when the route has no scheduler jobs; otherwise the event passes only if
		/// some Day or WeekFrom job covers its time of day, with both bounds inclusive.
		/// </summary>
		private bool FilterSchedulerJobList(DateTime? alarmEventTimeStamp)
		{
			if (SchedulerJobs.Count == 0)
				return true;

			bool alarmActive = false;

			// An event without a timestamp fails the schedule whenever any job exists.
			if(alarmEventTimeStamp.HasValue)
			{
				DateTime alarmEventLocal;

				foreach (object item in SchedulerJobs)
				{
					// A WeekFrom job applies only when its start date falls on the same weekday as
					// the event; periods other than Day and WeekFrom never match.
					if (((ISchedulerJob)item).Period == SchedulerJobPeriods.WeekFrom)
					{
						alarmEventLocal = ((ISchedulerJob)item).StartDate;

						if (alarmEventLocal.DayOfWeek != alarmEventTimeStamp.Value.DayOfWeek)
							continue;
					}
					else if (((ISchedulerJob)item).Period != SchedulerJobPeriods.Day)
						continue;

					alarmEventLocal = alarmEventTimeStamp.Value;

					var alarmTimeOfDay = alarmEventLocal.TimeOfDay;

					alarmEventLocal = ((ISchedulerJob)item).StartTime;

					// Only times of day are compared; the dates are ignored. With start 08:00 and
					// stop 17:00, an event at 07:59 fails here, 12:30 passes both checks and 17:01
					// fails the stop check.
					if ((alarmTimeOfDay.Ticks - alarmEventLocal.TimeOfDay.Ticks) < 0)
						continue;

					alarmEventLocal = ((ISchedulerJob)item).StopTime;

					var stopTimeOfDay = alarmEventLocal.TimeOfDay;
					alarmEventLocal = alarmEventTimeStamp.Value;

					if (stopTimeOfDay.Ticks - alarmEventLocal.TimeOfDay.Ticks < 0)
						continue;
					
					// The first covering job decides; the rest are not examined.
					alarmActive = true;
					break;

				}
			}
			else
			{
				return alarmActive;
			}
			return alarmActive;
		}

		/// <summary>
		/// True when the filter contains any of the characters '*', '.', '?' or '@'.
		/// </summary>
		private static bool FilterContainsWildcards(string strFilter)
		{
			if (strFilter.Contains('*'))
				return true;

			return strFilter.Contains('.')
				   || strFilter.Contains('?')
				   || strFilter.Contains('@');
		}
		
		/// <summary>
		/// Maps the event's alarm state to the matching enabled flag.
		/// </summary>
		private bool FilterStates(ITransferAlarmEvent alarmEvent)
		{
			switch (alarmEvent.State)
			{
				case AlarmState.Active:
					return m_activeStateEnabled;
				case AlarmState.Inactive:
					return m_inactiveStateEnabled;
				case AlarmState.Acknowledge:
					return m_acknowledgeStateEnabled;
				case AlarmState.Normal:
					return m_normalStateEnabled;
				// Any state outside the four handled ones never passes.
				default:
					return false;
			}

		}

		/// <summary>
		/// Collects the full name of every ContactReceiver missing from the address book; other
		/// receiver types are not checked, and ValidationOK is only ever set here, to false.
		/// </summary>
		protected ContactValidationResult ValidateReceiverContactsExistInAddressBook()
		{
			ContactValidationResult result = new ContactValidationResult();

			for (int i = 0; i < Receivers.Count; i++)
			{
				var contactReceiver = Receivers[i] as ContactReceiver;

				if (contactReceiver == null)
					continue;

				if (contactReceiver.ContactExistsInAddressBook())
					continue;

				result.Messages.Add(contactReceiver.ContactFullName);
				result.ValidationOK = false;
			}

			return result;
		}

		private void FireMessageSentEvent(DistributionInfoEventArgs e)
		{
			// Copies the delegate to a local so that a concurrent remove between the null check
			// and the call can't leave a null to invoke.
			var messageSent = m_messageSentHandlers;

			if (messageSent != null)
			{
				messageSent(this, e);
			}
		}

		/// <summary>
		/// Checks are applied in order and stop at the first failure: state flags, item name, group
		/// name, text, then schedule.
		/// </summary>
		protected bool SupportsAlarmEvent(ITransferAlarmEvent transferAlarmEvent)
		{
			if (!FilterStates(transferAlarmEvent))
			{
				return false;
			}
			if (!MatchesAlarmItemDisplayNameFilter(transferAlarmEvent))
			{
				return false;
			}
			if (!MatchesAlarmGroupNameFilter(transferAlarmEvent))
			{
				return false;
			}
			if (!MatchesAlarmItemDisplayTextFilter(transferAlarmEvent))
			{
				return false;
			}
			if (!FilterSchedulerJobList(transferAlarmEvent.ActualStateTime))
			{
				return false;
			}
			return true;
		}

		#endregion

		#region IRoute Members

		/// <summary>
		/// The explicit interface members below only forward to the public or protected members, so
		/// any change in behaviour belongs there.
		/// </summary>
		int IRoute.Id
		{
			get { return Id; }
			set { Id = value; }
		}

		string IRoute.Name
		{
			get { return Name; }
			set { Name = value; }
		}

		void IRoute.RouteMessage(ITransferAlarmEvent transferAlarmEvent)
		{
			RouteMessage(transferAlarmEvent);
		}

		BindingList<IReceiver> IRoute.Receivers
		{
			get { return Receivers; }
			set { Receivers = value; }
		}

		BindingList<ISchedulerJob> IRoute.SchedulerJobs
		{
			get { return SchedulerJobs; }
			set { SchedulerJobs = value; }
		}

		event EventHandler<DistributionInfoEventArgs> IRoute.MessageSent
		{
			add { MessageSent += value; }
			remove { MessageSent -= value; }
		}

		bool IRoute.SupportsAlarmEvent(ITransferAlarmEvent transferAlarmEvent)
		{
			return SupportsAlarmEvent(transferAlarmEvent);
		}

		string IRoute.FilterAlarmItemDisplayName
		{
			get { return FilterAlarmItemDisplayName; }
			set { FilterAlarmItemDisplayName = value; }
		}

		string IRoute.FilterAlarmGroupName
		{
			get { return FilterAlarmGroupName; }
			set { FilterAlarmGroupName = value; }
		}

		string IRoute.FilterAlarmItemDisplayText
		{
			get { return FilterAlarmItemDisplayText; }
			set { FilterAlarmItemDisplayText = value; }
		}

		ContactValidationResult IRoute.ValidateReceiverContactsExistInAddressBook()
		{
			return ValidateReceiverContactsExistInAddressBook();
		}

		bool IRoute.DistributionComplete
		{
			get { return DistributionComplete; }
			set { DistributionComplete = value; }
		}

		bool IRoute.DeleteSchedulerJobFromList(ISchedulerJob schedulerJob)
		{
			return DeleteSchedulerJobFromList(schedulerJob);
		}

		void IRoute.AddSchedulerJob(string name, SchedulerJobPeriods period, DayOfWeek day, DateTime startTime, DateTime stopTime)
		{
			AddSchedulerJob(name, period, day, startTime, stopTime);
		}

		string IRoute.GetSchedulerJobName()
		{
			return GetSchedulerJobName();
		}

		int IRoute.MessageSentListenerCount
		{
			get { return MessageSentListenerCount; }
			set { MessageSentListenerCount = value; }
		}

		#endregion

		#region INotifyPropertyChange Members

		/// <summary>
		/// Subscriptions are held by the helper, which every setter uses to raise the notification.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add { m_notifyPropertyChangedHelper.PropertyChanged += value; }
			remove { m_notifyPropertyChangedHelper.PropertyChanged -= value; }
		}

		#endregion

		#region IRouteState Members

		bool IRouteState.ActiveStateEnabled
		{
			get { return ActiveStateEnabled; }
			set { ActiveStateEnabled = value; }
		}

		bool IRouteState.InactiveStateEnabled
		{
			get { return InactiveStateEnabled; }
			set { InactiveStateEnabled = value; }
		}

		bool IRouteState.NormalStateEnabled
		{
			get { return NormalStateEnabled; }
			set { NormalStateEnabled = value; }
		}

		bool IRouteState.AcknowledgeStateEnabled
		{
			get { return AcknowledgeStateEnabled; }
			set { AcknowledgeStateEnabled = value; }
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Removes the ListChanged handler attached in the constructor; no other subscriptions are
		/// undone.
		/// </summary>
		private void UnInitializeRoute()
		{
			UninitializeSchedulerJobsBindingList();
		}

		/// <summary>
		/// Uninitialize a route.
		/// </summary>
		void IDisposable.Dispose()
		{
			UnInitializeRoute();
		}

		#endregion

		#region IProjectGuid Members

		Guid IProjectGuid.ProjectGuid
		{
			get { return ProjectGuid; }
			set { ProjectGuid = value; }
		}

		/// <summary>
		/// Written as an XML attribute; unlike most setters it raises no PropertyChanged.
		/// </summary>
		[XmlAttribute]
		public Guid ProjectGuid
		{
			get { return m_projectGuid; }
			set { m_projectGuid = value; }
		}
		#endregion

		/// <summary>
		/// Set to true by the constructor; changes raise no PropertyChanged.
		/// </summary>
		public bool IsPublic
		{
			get { return m_isPublic; }
			set { m_isPublic = value; }
		}

	}
}
