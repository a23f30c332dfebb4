/*
 * Holds a named collection of alarm items and relays alarm state changes from the server to
 * subscribers of this group. The alarm server calls back through NotifyStateChanged, which first
 * forwards the change to the server if it implements the child callback and then raises one
 * per-state event. Acknowledging the group acknowledges every item in turn and then raises a
 * single group event. The group also keeps one fore and one back brush per alarm state for
 * drawing, and disposes them together with its items.
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Reflection;
	using System.Windows.Forms;

	using Core.Component.Api.ComponentModel;
	using Peldevio.ApplicationFramework.Attributes;
	using Core.Controls.Api.Mappings;
	using Common.Designer;
	using Attributes;
	using Interfaces;
	using Interfaces.Events;
	using Core.Api.Service;

	[PropertyPage("Peldevio.ApplicationFramework.Tools.Actions.PropertyPages.ActionsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
		Title = "ActionsPropertyPageTitle")]
	[PeldevioMenuFilter("Properties")]
	[EditorBrowsable(EditorBrowsableState.Always)]
	public class AlarmGroup : BindableDesignerItemBase, IAlarmGroup, IAlarmBase, IComponent, IDisposable, INotifyPropertyChanged, IComparable, IAlarmChildCallback, IAlarmEvents
	{
		#region Private member variables

		/// <summary>
		/// Created with this group as owner, so the item list can report back to it; it is never
		/// replaced.
		/// </summary>
		private readonly AlarmItems alarmItems;

		/// <summary>
		/// Stays Guid.Empty until Id is first read, when a new value is generated and kept.
		/// </summary>
		private Guid id;

		private bool isEnabled;

		/// <summary>
		/// Handed to each newly added item as its parent output devices in OnListChanged.
		/// </summary>
		private ICompositeOutputDevices _compositeOutputDevices;

		/// <summary>
		/// Needed by CheckForAnyAlarmState and by FireAlarmEventInfoRequestedEvent when no local
		/// handler is attached; both dereference it directly.
		/// </summary>
		private IAlarmServer _AlarmServer;

		/// <summary>
		/// Each brush is created by its colour setter and disposed when replaced or when the group
		/// is disposed; GetBackBrush and GetForeBrush hand these instances out.
		/// </summary>
		private SolidBrush activeBackBrush;
		private SolidBrush inactiveBackBrush;
		private SolidBrush acknowledgeBackBrush;
		private SolidBrush normalBackBrush;

		private SolidBrush activeForeBrush;
		private SolidBrush inactiveForeBrush;
		private SolidBrush acknowledgeForeBrush;
		private SolidBrush normalForeBrush;
		private bool enableDistribution = false;
		/// <summary>
		/// Backing delegates for the explicit event accessors below; the handlers are invoked with
		/// the alarm event as sender, except the group acknowledge handler, which gets the group.
		/// </summary>
		private EventHandler eventHandlerAlarmActive;
		private EventHandler eventHandlerAlarmAcknowledge;
		private EventHandler eventHandlerAlarmInactive;
		private EventHandler eventHandlerAlarmGroupAcknowledge;
		private EventHandler eventHandlerAlarmNormal;
		private EventHandler<AlarmEventEventArgs> eventHandlerAlarmEventInfoRequested;
		#endregion

		public AlarmGroup()
		{
			// Alarms start enabled; nothing else in the group is initialized here, so brushes stay
			// null until their colours are set.
			alarmItems = new AlarmItems(this);
			isEnabled = true;
		}

		#region Public properties

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public IAlarmServer AlarmServer
		{
			get { return _AlarmServer; }
			set { _AlarmServer = value; }
		}

		#endregion

		#region Private/Protected Methods and Properties

		/// <summary>
		/// Asks the service container for the device manager; if the service is not registered the
		/// field stays null and added items receive a null parent.
		/// </summary>
		private void InitCompositeOutputDevices()
		{
			var service = ServiceContainerCF.GetServiceSafe<IDeviceManagerServiceCF>();

			if (service != null)
				_compositeOutputDevices = service.CreateCompositeOutputDevicesObject();
		}

		/// <summary>
		/// Runs when the item list changes; only additions get extra wiring before the change is
		/// reported.
		/// </summary>
		protected override void OnListChanged(object sender, ListChangedEventArgs e)
		{
			if (e.ListChangedType == ListChangedType.ItemAdded)
			{
				// e.NewIndex is the position of the added item, so the lookup finds the item just
				// inserted.
				if (alarmItems[e.NewIndex].CompositeOutputDevices != null)
				{
					alarmItems[e.NewIndex].CompositeOutputDevices.ParentCompositeOutputDevices = _compositeOutputDevices;
				}
			}

			// Raised for every kind of list change, not only additions, before the base class
			// handles the event.
			FirePropertyChanged("SubItems");

			base.OnListChanged(sender, e);
		}

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
		protected ICompositeOutputDevices CompositeOutputDevices
		{
			get => _compositeOutputDevices;
			set
			{
				if (_compositeOutputDevices == value)
					return;

				_compositeOutputDevices = value;
			}
		}

		[PeldevioBrowsable(false)]
		public Guid Id
		{
			// Lazy generation: the first read of a group with id Guid.Empty creates a Guid, and
			// every later read returns that same value.
			get
			{
				if (id == Guid.Empty)
					id = Guid.NewGuid();

				return id;
			}
		}

		[PeldevioDisplayName("Property_Name")]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			// OnNameValueChanged must run while base.Name still holds the old name, because it is
			// given both values.
			set
			{
				OnNameValueChanged(base.Name, value);

				base.Name = value;

				// Pushes the new name down to every item so they can update names derived from the
				// group.
				alarmItems.SetGroupName(Name);
			}
		}

		private string comment;

		[PeldevioLocalizable(true)]
		[PeldevioDisplayName("Property_Text")]
		public virtual string Text
		{
			get
			{
				return comment;
			}
			set
			{
				if (comment == value)
					return;

				comment = value;

				FirePropertyChanged("Text");
			}
		}

		private void OnNameValueChanged(string oldName, string newName)
		{
			// A group with no text takes its name as text; for example, setting Name to "Pumps" on
			// a group with empty text makes Text "Pumps". This write bypasses the Text setter, so
			// no Text change notification is raised.
			if (string.IsNullOrEmpty(comment))
			{
				comment = newName;

				return;
			}

			if (string.Compare(oldName, newName) == 0)
				comment = newName;
		}


		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		[PeldevioBindable(PeldevioBindingDirection.None)]
		public bool IsAcknowledged
		{
			// Reading always yields false; the property only acts as a trigger when written.
			get
			{
				return false;
			}
			set
			{
				// Writing true acknowledges all items with an empty user name; writing false does
				// nothing.
				if (value)
					Acknowledge();
			}
		}

		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public bool IsEnabled
		{
			get
			{
				return isEnabled;
			}
			set
			{
				if (isEnabled == value)
					return;

				isEnabled = value;
			}
		}

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public BindingList<IAlarmItem> AlarmItems
		{
			get
			{
				return alarmItems;
			}
		}

		#region Public Methods

		[EditorBrowsable(EditorBrowsableState.Always)]
		public void Acknowledge()
		{
			// Uses an empty user name for acknowledgements with no known user.
			Acknowledge(String.Empty);
		}

		public void Acknowledge(string userName)
		{
			// Each item is acknowledged first, and the group event follows once after the loop, so
			// subscribers see the items already acknowledged.
			foreach (IAlarmItem alarmItem in alarmItems)
				alarmItem.Acknowledge(userName);

			OnGroupAcknowledged();
		}

		#endregion

		#region Remote Ack and DataItems

		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DataSourceSelectorEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[PeldevioDisplayName("Property_RemoteAcknowledge")]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public string RemoteAcknowledge
		{
			get { return GetBinding("RemoteAcknowledge"); }
			set { SetBinding(value, "RemoteAcknowledgeExpression"); }
		}

		protected virtual string RemoteAckExpressionName
		{
			get { return GetExpressionName("RemoteAcknowledge").ExpressionName; }
			set { SetExpressionName("RemoteAcknowledgeExpression", value); }
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Linear scan in list order; returns the first match or null when no item has that id.
		/// </summary>
		protected virtual IAlarmItem GetAlarmItem(Guid AlarmItemID)
		{
			foreach (IAlarmItem ai in alarmItems)
				if (ai.Id == AlarmItemID)
					return ai;

			return null;
		}

		protected virtual IAlarmItem GetAlarmItem(string alarmItemName)
		{
			// Uses ordinal string equality, so the match is case-sensitive; with duplicate names
			// the earliest item wins.
			foreach (IAlarmItem ai in alarmItems)
				if (ai.Name == alarmItemName)
					return ai;

			return null;
		}

		#endregion

		#region Private Methods
		private void OnAlarmAcknowledged(IAlarmEvent alarmEvent)
		{
			if (eventHandlerAlarmAcknowledge != null)
				eventHandlerAlarmAcknowledge(alarmEvent, EventArgs.Empty);
		}

		private void OnGroupAcknowledged()
		{
			if (eventHandlerAlarmGroupAcknowledge != null)
				eventHandlerAlarmGroupAcknowledge(this, EventArgs.Empty);
		}

		private void OnAlarmActive(IAlarmEvent alarmEvent)
		{
			if (eventHandlerAlarmActive != null)
				eventHandlerAlarmActive(alarmEvent, EventArgs.Empty);
		}

		private void OnAlarmInactive(IAlarmEvent alarmEvent)
		{
			if (eventHandlerAlarmInactive != null)
				eventHandlerAlarmInactive(alarmEvent, EventArgs.Empty);
		}

		private void OnAlarmNormal(IAlarmEvent alarmEvent)
		{
			if (eventHandlerAlarmNormal != null)
				eventHandlerAlarmNormal(alarmEvent, EventArgs.Empty);
		}
		/// <summary>
		/// Asks the server for each item's alarm events and stops at the first event in the given
		/// state. For example, with two items whose events are Normal and Active, asking for Active
		/// returns true on the second item; an empty group returns false.
		/// </summary>
		private bool CheckForAnyAlarmState(AlarmState state)
		{
			foreach (IAlarmItem alarmItem in alarmItems)
			{
				foreach (IAlarmEventLight alarmEvent in AlarmServer.GetAlarmEvents(alarmItem.Id))
				{
					if (alarmEvent.State == state)
						return true;
				}
			}

			return false;
		}

		#endregion

		#endregion

		#region IAlarmBase Members



		/// <summary>
		/// Notifys the state changed.
		/// </summary>
		/// <param name="oldState">The old state.</param>
		/// <param name="newState">The new state.</param>
		/// <param name="alarmEvent">The alarm event.</param>
		protected virtual void NotifyStateChanged(AlarmState oldState, AlarmState newState,
			IAlarmEvent alarmEvent)
		{
			// The server is told before local subscribers, so it has already seen the change when
			// these events fire.
			NotifyStateChangedWithCallback(oldState, newState, alarmEvent);
			// Only the four listed states raise an event; any other new state is forwarded to the
			// server and nothing more.
			switch (newState)
			{
				case AlarmState.Acknowledged:
					OnAlarmAcknowledged(alarmEvent);
					break;
				case AlarmState.Active:
					OnAlarmActive(alarmEvent);
                    break;
				case AlarmState.Inactive:
					OnAlarmInactive(alarmEvent);
					break;
				case AlarmState.Normal:
					OnAlarmNormal(alarmEvent);
					break;
			}
		}

		private void NotifyStateChangedWithCallback(AlarmState oldState, AlarmState newState, IAlarmEvent alarmEvent)
		{
			// A server that does not implement the callback interface, or no server at all, is
			// skipped silently.
			var exchange = AlarmServer as IAlarmChildCallback;
			if (exchange == null)
				return;

			exchange.NotifyStateChanged(oldState, newState, alarmEvent);
		}
		#endregion

		#region Colors

		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public Color ActiveBackColor
		{
			get { return activeBackBrush.Color; }

			set
			{
				// The previous brush is disposed before the replacement is created, so each colour
				// owns at most one live brush.
				if (activeBackBrush != null)
					activeBackBrush.Dispose();

				activeBackBrush = new SolidBrush(value);

				FirePropertyChanged("ActiveBackColor");
			}
		}

		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public Color InactiveBackColor
		{
			get { return inactiveBackBrush.Color; }

			set
			{
				if (inactiveBackBrush != null)
					inactiveBackBrush.Dispose();

				inactiveBackBrush = new SolidBrush(value);

				FirePropertyChanged("InactiveBackColor");
			}
		}

		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public Color AcknowledgeBackColor
		{
			get { return acknowledgeBackBrush.Color; }

			set
			{
				if (acknowledgeBackBrush != null)
					acknowledgeBackBrush.Dispose();

				acknowledgeBackBrush = new SolidBrush(value);

				FirePropertyChanged("AcknowledgeBackColor");
			}
		}

		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public Color NormalBackColor
		{
			get { return normalBackBrush.Color; }

			set
			{
				if (normalBackBrush != null)
					normalBackBrush.Dispose();

				normalBackBrush = new SolidBrush(value);

				FirePropertyChanged("NormalBackColor");
			}
		}

		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public Color ActiveForeColor
		{
			get { return activeForeBrush.Color; }

			set
			{
				if (activeForeBrush != null)
					activeForeBrush.Dispose();

				activeForeBrush = new SolidBrush(value);

				FirePropertyChanged("ActiveForeColor");
			}
		}

		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public Color InactiveForeColor
		{
			get { return inactiveForeBrush.Color; }

			set
			{
				if (inactiveForeBrush != null)
					inactiveForeBrush.Dispose();

				inactiveForeBrush = new SolidBrush(value);

				FirePropertyChanged("InactiveForeColor");
			}
		}

		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public Color AcknowledgeForeColor
		{
			get { return acknowledgeForeBrush.Color; }

			set
			{
				if (acknowledgeForeBrush != null)
					acknowledgeForeBrush.Dispose();

				acknowledgeForeBrush = new SolidBrush(value);

				FirePropertyChanged("AcknowledgeForeColor");
			}
		}

		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public Color NormalForeColor
		{
			get { return normalForeBrush.Color; }

			set
			{
				if (normalForeBrush != null)
					normalForeBrush.Dispose();

				normalForeBrush = new SolidBrush(value);

				FirePropertyChanged("NormalForeColor");
			}
		}

		#endregion

		/// <summary>
		/// Has no effect inside the group; the value is only stored and exposed through
		/// IAlarmGroup.EnableDistribution.
		/// </summary>
		[PeldevioDisplayName("Property_EnableDistribution")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public bool EnableDistribution
		{
			get { return enableDistribution; }
			set
			{
				enableDistribution = value;
				FirePropertyChanged("EnableDistribution");
			}
		}

		protected virtual void UpdateName()
		{
			// The group does not rename itself here; each item recomputes its own name.
			foreach (var alarmItem in alarmItems)
				alarmItem.UpdateName();
		}

		#region Events

		#region New AlarmItem Event

		/// <summary>
		/// The accessors pass subscriptions straight to the item list, so handlers are stored and
		/// raised there rather than in the group.
		/// </summary>
		protected virtual event EventHandler<AddMoreAlarmItemInfoEventArgs> AddingNewAlarmItem
		{
			add { alarmItems.AddingNewAlarmItem += value; }
			remove { alarmItems.AddingNewAlarmItem -= value; }
		}

		#endregion

		#region AlarmEvents

		[PeldevioMappedCFEvent("AlarmActive")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler AlarmActive
		{
			add { eventHandlerAlarmActive += value; }
			remove { eventHandlerAlarmActive -= value; }
		}

		[PeldevioMappedCFEvent("AlarmAcknowledge")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler AlarmAcknowledge
		{
			add { eventHandlerAlarmAcknowledge += value; }
			remove { eventHandlerAlarmAcknowledge -= value; }
		}

		[PeldevioMappedCFEvent("AlarmInactive")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler AlarmInactive
		{
			add { eventHandlerAlarmInactive += value; }
			remove { eventHandlerAlarmInactive -= value; }
		}

		[PeldevioMappedCFEvent("AlarmNormal")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public virtual event EventHandler AlarmNormal
		{
			add { eventHandlerAlarmNormal += value; }
			remove { eventHandlerAlarmNormal -= value; }
		}

		[PeldevioMappedCFEvent("AlarmEventInfoRequested")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler<AlarmEventEventArgs> AlarmEventInfoRequested
		{
			add { eventHandlerAlarmEventInfoRequested += value; }
			remove { eventHandlerAlarmEventInfoRequested -= value; }
		}

		/// <summary>
		/// The server is reported as this item's parent to the base designer item.
		/// </summary>
		protected override object Parent { get { return AlarmServer; } }

		protected virtual bool FireAlarmEventInfoRequestedEvent(IAlarmEventLight alarmEvent)
		{
			// The delegate is copied to a local, so a handler removed after the null check does
			// not cause a null call.
			var eventHandler = eventHandlerAlarmEventInfoRequested;
			if (eventHandler == null)
				return AlarmServer.FireAlarmEventInfoRequestedEvent(alarmEvent);

			eventHandler(this, new AlarmEventEventArgs(alarmEvent));

			// True means a local handler was invoked; its outcome is not examined.
			return true;
		}

		#endregion

		#endregion

		#region Overrides

		protected override bool IsSubItemValid(IComponent component)
		{
			// Objects that are not alarm items become null through the as-cast and are then looked
			// up as null in the list.
			return alarmItems.Contains(component as IAlarmItem);
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Items are disposed while still in the list; Clear afterwards drops the
				// references.
				alarmItems.DisposeDisposable();

				alarmItems.Clear();

				// Each brush is nulled after disposal, so a later colour setter skips disposing it
				// a second time.
				if (activeBackBrush != null)
				{
					activeBackBrush.Dispose();
					activeBackBrush = null;
				}

				if (inactiveBackBrush != null)
				{
					inactiveBackBrush.Dispose();
					inactiveBackBrush = null;
				}

				if (acknowledgeBackBrush != null)
				{
					acknowledgeBackBrush.Dispose();
					acknowledgeBackBrush = null;
				}

				if (normalBackBrush != null)
				{
					normalBackBrush.Dispose();
					normalBackBrush = null;
				}

				if (activeForeBrush != null)
				{
					activeForeBrush.Dispose();
					activeForeBrush = null;
				}

				if (inactiveForeBrush != null)
				{
					inactiveForeBrush.Dispose();
					inactiveForeBrush = null;
				}

				if (acknowledgeForeBrush != null)
				{
					acknowledgeForeBrush.Dispose();
					acknowledgeForeBrush = null;
				}

				if (normalForeBrush != null)
				{
					normalForeBrush.Dispose();
					normalForeBrush = null;
				}
			}

			base.Dispose(disposing);
		}

		#endregion


		/// <summary>
		/// Used only to log the debug message in CompareTo before it throws.
		/// </summary>
		private static readonly log4net.ILog Logger =
			log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#region IAlarmGroup Members

		BindingList<IAlarmItem> IAlarmGroup.AlarmItems
		{
			get { return AlarmItems; }
		}

		bool IAlarmGroup.IsAnyActive
		{
			get
			{
				// All three IsAny properties share one scan and differ only in the state they look
				// for; each read queries the server again.
				return CheckForAnyAlarmState(AlarmState.Active);
			}
		}

		bool IAlarmGroup.IsAnyAcknowledged
		{
			get
			{
				return CheckForAnyAlarmState(AlarmState.Acknowledged);
			}
		}

		bool IAlarmGroup.IsAnyInactive
		{
			get
			{
				return CheckForAnyAlarmState(AlarmState.Inactive);
			}
		}

		string IAlarmGroup.Name
		{
			get { return Name; }
			set { Name = value; }
		}

		string IAlarmGroup.ActionName
		{
			get { return base.ActionName; }
			set { base.ActionName = value; }
		}

		string IAlarmGroup.Text
		{
			get { return Text; }
			set { Text = value; }
		}

		IAlarmItem IAlarmGroup.GetAlarmItem(Guid alarmItemId) { return GetAlarmItem(alarmItemId); }
		IAlarmItem IAlarmGroup.GetAlarmItem(string alarmItemName) { return GetAlarmItem(alarmItemName); }

		string IAlarmGroup.RemoteAcknowledge
		{
			get { return RemoteAcknowledge; }
			set { RemoteAcknowledge = value; }
		}

		string IAlarmGroup.RemoteAckExpressionName
		{
			get { return RemoteAckExpressionName; }
			set { RemoteAckExpressionName = value; }
		}

		string IAlarmGroup.RemoteAckDataItem { get { return RemoteAcknowledge; } }

		bool IAlarmGroup.EnableDistribution
		{
			get { return EnableDistribution; }
			set { EnableDistribution = value; }
		}

		/// <summary>
		/// States not listed here fall back to the normal brush; the result is null when that
		/// colour was never set.
		/// </summary>
		SolidBrush IAlarmGroup.GetForeBrush(AlarmState state)
		{
			switch (state)
			{
				case AlarmState.Normal:
					return normalForeBrush;
				case AlarmState.Active:
					return activeForeBrush;
				case AlarmState.Inactive:
					return inactiveForeBrush;
				case AlarmState.Acknowledged:
					return acknowledgeForeBrush;
			}
			return normalForeBrush;
		}

		SolidBrush IAlarmGroup.GetBackBrush(AlarmState state)
		{
			{
				switch (state)
				{
					case AlarmState.Normal:
						return normalBackBrush;
					case AlarmState.Active:
						return activeBackBrush;
					case AlarmState.Inactive:
						return inactiveBackBrush;
					case AlarmState.Acknowledged:
						return acknowledgeBackBrush;
				}
			}
			// Same fallback as GetForeBrush: any unlisted state gets the normal back brush.
			return normalBackBrush;
		}

		event EventHandler<AddMoreAlarmItemInfoEventArgs> IAlarmGroup.AddingNewAlarmItem
		{
			add { AddingNewAlarmItem += value; }
			remove { AddingNewAlarmItem -= value; }
		}

		event EventHandler IAlarmGroup.AlarmGroupAcknowledge
		{
			// This event is reachable only through IAlarmGroup; Acknowledge raises it once per
			// call.
			add { eventHandlerAlarmGroupAcknowledge += value; }
			remove { eventHandlerAlarmGroupAcknowledge -= value; }
		}

		#endregion


		IAlarmServer IAlarmBase.AlarmServer
		{
			get { return AlarmServer; }
			set { AlarmServer = value; }
		}

		void IAlarmBase.Acknowledge() { Acknowledge(); }
		[System.Diagnostics.DebuggerStepThrough]
		void IAlarmBase.Acknowledge(string userName) { Acknowledge(userName); }

		Guid IAlarmBase.Id { get { return Id; } }
		ICompositeOutputDevices IAlarmBase.CompositeOutputDevices { get { return CompositeOutputDevices; } set { CompositeOutputDevices = value; } }

		/// <summary>
		/// Groups are ordered by the string comparison of their names, so two groups with equal
		/// names compare as 0.
		/// </summary>
		int System.IComparable.CompareTo(object obj)
		{
			const string ErrorMsg = "AlarmGroup, cannot be compared to other type.";
			if (obj is AlarmGroup oobj)
				return Name.CompareTo(oobj.Name);

			Logger.Debug(ErrorMsg);
			// Any object that is not an AlarmGroup, including null, is logged and then rejected
			// with an exception.
			throw new NotSupportedException(ErrorMsg);
		}
		void IAlarmBase.UpdateName() { UpdateName(); }
		[System.Diagnostics.DebuggerStepThrough]
		bool IAlarmBase.FireAlarmEventInfoRequestedEvent(IAlarmEventLight alarmEvent) { return FireAlarmEventInfoRequestedEvent(alarmEvent); }
		void IDisposable.Dispose()
		{
			// The explicit interface call goes to the base class's parameterless Dispose rather
			// than to Dispose(bool) directly.
			base.Dispose();
		}
		event EventHandler<AlarmEventEventArgs> IAlarmBase.AlarmEventInfoRequested { [System.Diagnostics.DebuggerStepThrough] add { eventHandlerAlarmEventInfoRequested += value; } [System.Diagnostics.DebuggerStepThrough] remove { eventHandlerAlarmEventInfoRequested -= value; } }
	

		/// <summary>
		/// The server calls this entry point to notify the group, which runs the virtual
		/// NotifyStateChanged so derived groups can change the handling.
		/// </summary>
		void IAlarmChildCallback.NotifyStateChanged(AlarmState oldState, AlarmState newState,
			IAlarmEvent alarmEvent) { NotifyStateChanged(oldState, newState, alarmEvent); }
		event EventHandler IAlarmEvents.AlarmAcknowledge { add { AlarmAcknowledge += value; } remove { AlarmAcknowledge -= value; } }

		event EventHandler IAlarmEvents.AlarmActive { add { AlarmActive += value; } remove { AlarmActive -= value; } }

		event EventHandler IAlarmEvents.AlarmInactive { add { AlarmInactive += value; } remove { AlarmInactive -= value; } }

		event EventHandler IAlarmEvents.AlarmNormal { add { AlarmNormal += value; } remove { AlarmNormal -= value; } }
	}
}
