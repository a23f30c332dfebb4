/*
 * Evaluates one alarm definition against a bound data value and keeps its alarm events, names and
 * notifications in step with an alarm server and its group. A value change from the base class
 * goes to FireValueChanged, which passes the work to the server's InvokeAction. InvokeInUiThread
 * then marks a value as received and runs EvaluateAlarmCondition. That method asks the
 * AlarmComparer whether to trigger and then either activates the alarm, creating or reusing an
 * AlarmEvent and sending it to the output devices, or turns off every event of the item. Event
 * state changes come back through NotifyStateChanged, which informs the group first and then
 * raises the item's own events. The component name is rebuilt as group name and display name
 * joined by an underscore, except between BeginInit and EndInit.
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm
{
	using System;
	using System.ComponentModel;
	using System.Drawing;

	using log4net;

	using Peldevio.ApplicationFramework.Attributes;
	using Peldevio.ApplicationFramework.Common.Dynamics;
	using Peldevio.ApplicationFramework.Common.Designer;
	using Peldevio.ApplicationFramework.Common.Utilities;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Interfaces.Events;

	using Peldevio.ApplicationFramework.Attributes;
	using Core.Component.Api.ComponentModel;
	using Core.Api.Service;
	using Core.Api.Utilities;
	using Core.Controls.Api.Mappings;

	using ComparerTypes = Peldevio.ApplicationFramework.Interfaces.ComparerTypes;
	using Resx = Peldevio.ApplicationFramework.Resources.Texts.TextsCF;

	[PeldevioMenuFilterAttribute("Properties")]
	[ElementHelperExcludeGroupsFromFullName]
	[PropertyPageAttribute("Peldevio.ApplicationFramework.Tools.Actions.PropertyPages.ActionsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "ActionsPropertyPageTitle")]
	[PeldevioDefaultPropertyAttribute("Value")]
	[EditorBrowsable(EditorBrowsableState.Always)]
	public partial class AlarmItem
		: ValueConnectionDesignerItemBase,
		  IAlarmItem,
		  IAlarmBase,
		  ISupportInitialize,
		  IImportInfo,
		  IDynamicText,
		  IAlarmChildCallback,
		  IAlarmEvents
	{
		#region Constants and Field

		/// <summary>
		/// Shared logger; it is used for the swallowed entry exception and for comparisons that
		/// fail with a FormatException.
		/// </summary>
		static readonly ILog log = LogManager.GetLogger(typeof(AlarmItem));

		/// <summary>
		/// Property names passed to FirePropertyChanged and the binding helpers, so each
		/// notification uses one fixed spelling.
		/// </summary>
		private const string AcknowledgeRequiredPropertyName   = "AcknowledgeRequired";
		private const string EnableDistributionPropertyName    = "EnableDistribution";
		private const string ComparerTypePropertyName          = "ComparerType";
		private const string CompositeOutputDevicesPropertyName = "CompositeOutputDevices";
		private const string ContactsPropertyName              = "Contacts"; 
		private const string DefaultPropertyName               = "Default";
		private const string DisplayNamePropertyName           = "DisplayName";
		private const string DynamicStringPropertyName         = "DynamicString";
		private const string GroupIdPropertyName               = "GroupId";
		private const string GroupNamePropertyName             = "GroupName";
		private const string HistoryPropertyName               = "History";
		private const string IsDigitalValuePropertyName        = "IsDigitalValue";
		private const string IsEnabledPropertyName             = "IsEnabled";
		private const string NamePropertyName                  = "Name";
		private const string OutputDevicesPropertyName         = "OutputDevices";
		private const string RemoteAcknowledgePropertyName     = "RemoteAcknowledge";
		private const string ServerPropertyName                = "Server";
		private const string TextPropertyName                  = "Text";
		private const string StaticTextPropertyName            = "StaticText";
		private const string TriggerValuePropertyName          = "TriggerValue";
		private const string RepeatCountPropertyName           = "RepeatCount";
		private const string IsEnabledItemPropertyName         = "IsEnabledItem";
		private const string ItemEnabledTimePropertyName       = "ItemEnabledTime";
		private const string ItemDisabledTimePropertyName      = "ItemDisabledTime";
		/// <summary>
		/// Format for the composed component name: group "Main" with display name "Pump1" gives
		/// "Main_Pump1".
		/// </summary>
		private const string GroupButtonActionString           = @"{0}_{1}";

		/// <summary>
		/// Service handed to each AlarmItemEntry that the IsEnabledItem setter creates.
		/// </summary>
		private readonly ILazy<IDateTimeEditService> dateTimeEditService;
		/// <summary>
		/// Backing field for Id; it stays Guid.Empty until Id is first read and is then generated
		/// once.
		/// </summary>
		private Guid   id;
		private bool isEnabled = true;
		/// <summary>
		/// Per-item entry from the server's repository, keyed by Name; it is null until
		/// InitAlarmItemEntries finds one or IsEnabledItem creates one, and null counts as enabled.
		/// </summary>
		private IAlarmItemEntry   alarmItemEntry;
		/// <summary>
		/// Value seen at the previous evaluation, starting at 0; EvaluateAlarmCondition copies it
		/// before overwriting, so the comparer receives both the new and the previous value.
		/// </summary>
		private readonly VariantValue currentValue = new VariantValue(0);
		/// <summary>
		/// Set on activation and cleared on deactivation, so an alarm that is already active is not
		/// activated a second time; Init can also set it from an existing event.
		/// </summary>
		private bool              alarmIsActive;
		private IAlarmServer      server;
		private string            groupName;
		private Guid              groupId;
		private bool acknowledgeRequired = true;
		private bool allowDistribution;
		private bool   historyCanChange = true;
		private IDynamicString    dynamicString;
		private ICompositeOutputDevices compositeOutputDevices;
		private string            displayName;
		/// <summary>
		/// Decides activation; SetTriggerAlarm replaces it as a whole, while the ComparerType
		/// setter changes it in place.
		/// </summary>
		private AlarmComparer triggerAlarm;
		private bool isDigital;
		private IAlarmGroup alarmGroup;
		/// <summary>
		/// Cleared by BeginInit and set again by EndInit, so Name is not rebuilt for every property
		/// restored during initialization.
		/// </summary>
		private bool allowNameUpdate = true;
		/// <summary>
		/// Evaluation gate; it is false by default, so values arriving earlier never activate the
		/// alarm.
		/// </summary>
		private bool enableValueInput;
		private bool repeatCount;

		#endregion

		#region Constructor

		/// <summary>
		/// Resolves the date/time edit service lazily from the service container and delegates to
		/// the other constructor.
		/// </summary>
		public AlarmItem()
			: this(ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
		{
		}

		public AlarmItem(ILazy<IDateTimeEditService> dateTimeEditService)
		{
			this.dateTimeEditService = dateTimeEditService;
			// The devices object can stay null when no device manager is available; OutputDevices,
			// Contacts and OutputActiveChange check for that.
			this.CreateCompositeOutputDevices();
			// Initial comparer; until they are changed, TriggerValue reports 90 and ComparerType
			// reports GreaterThan.
			this.triggerAlarm = new AlarmComparer(90, ComparerTypes.GreaterThan);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// The active alarm value is interpretet as a digital value. Eg. Comparison with other values will not be possible.
		/// </summary>
		[PeldevioBrowsable(false)]
		public bool IsDigitalValue
		{
			get => this.isDigital;
			set
			{
				// Returns before rebuilding when the mode is unchanged, so the existing comparer
				// is kept.
				if(this.isDigital == value)
				{
					return;
				}

				this.isDigital = value;

				// Rebuilds the comparer from the current TriggerValue and ComparerType so that it
				// follows the new mode.
				this.SetTriggerAlarm(this.TriggerValue);
				this.FirePropertyChanged(AlarmItem.IsDigitalValuePropertyName);
			}
		}

		private bool EnableValueInput
		{
			get => this.enableValueInput;
			set
			{
				// There is no equality check, so every assignment re-evaluates; turning input on
				// evaluates the latest received value at once.
				this.enableValueInput = value;
				this.EvaluateAlarmCondition();
			}
		}

        [PeldevioDisplayName("Property_TriggerValue")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public object TriggerValue
		{
            // Reports a boxed 0 when no comparer exists.
            get => this.triggerAlarm?.TriggerValue ?? 0;
            set
			{
				// Returns early when there is no comparer to rebuild or when the same value is
				// passed.
				if(this.triggerAlarm == null || value == this.triggerAlarm.TriggerValue)
				{
					return;
				}

                // Replaces the comparer; string input is first converted by AlarmComparer.BestFit.
                this.SetTriggerAlarm(value);
                this.FirePropertyChanged(AlarmItem.TriggerValuePropertyName);
			}
		}

        [PeldevioBrowsable(false)]
		public string OutputDevices
		{
            // Empty when no devices object exists; otherwise the string form is held by that
            // object.
            get => this.compositeOutputDevices == null ? string.Empty : this.compositeOutputDevices.OutputDevicesStringConversion;
            set
			{
				// Without a devices object the assigned value is dropped and no notification
				// fires.
				if(this.compositeOutputDevices == null)
				{
					return;
				}

				if(value == this.compositeOutputDevices.OutputDevicesStringConversion)
				{
					return;
				}

				this.compositeOutputDevices.OutputDevicesStringConversion = value;
				this.FirePropertyChanged(AlarmItem.OutputDevicesPropertyName);
			}
		}

		/// <summary>
		/// Help context id.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public string ActionHelpId => "Properties";

        [PeldevioBrowsable(false)]
		public string Contacts
		{
            // Same pattern as OutputDevices, backed by the contacts string of the devices object.
            get => this.compositeOutputDevices == null ? string.Empty : this.compositeOutputDevices.ContactsStringConversion;
            set
			{
				// Without a devices object the assigned value is dropped and no notification
				// fires.
				if(this.compositeOutputDevices == null)
				{
					return;
				}

				if(value == this.compositeOutputDevices.ContactsStringConversion)
				{
					return;
				}

				this.compositeOutputDevices.ContactsStringConversion = value;
				this.FirePropertyChanged(AlarmItem.ContactsPropertyName);
			}
		}

		/// <summary>
		/// Alarm enabled
		/// </summary>
		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public bool IsEnabled
		{
			get => this.isEnabled;
            set
			{
				// Only the stored flag changes; CanActivateAlarm reads it at the next activation,
				// and an active alarm is not turned off here.
				if(this.isEnabled == value)
				{
					return;
				}

				this.isEnabled = value;
				this.FirePropertyChanged(AlarmItem.IsEnabledPropertyName);
			}
		}
		
		/// <summary>
		/// History logging enabled
		/// </summary>
		[PeldevioDisplayName("Property_History")]
		public bool History
		{
			// The flag is only stored and notified in this class.
			get => this.historyCanChange;
            set
			{
				if(value == this.historyCanChange)
				{
					return;
				}

				this.historyCanChange = value;
				this.FirePropertyChanged(AlarmItem.HistoryPropertyName);
			}
		}

		/// <summary>
		/// Repeat count
		/// When this flag is set the alarm counter will count up every time the alarm occurs
		/// otherwise the counter will remain.
		/// </summary>
		[PeldevioDisplayName("Property_RepeatCount")]
		public bool RepeatCount
		{
			// ActivateAlarm reads this flag: when it is true, a repeated activation reuses the
			// newest unacknowledged event instead of creating a new one.
			get => this.repeatCount;
            set
			{
				if(value == this.repeatCount)
				{
					return;
				}

				this.repeatCount = value;
				this.FirePropertyChanged(AlarmItem.RepeatCountPropertyName);
			}
		}

		[PeldevioDefaultValue(true)]
		private bool IsEnabledItem
		{
			// A missing entry counts as enabled, which matches the default value attribute.
			get => this.alarmItemEntry == null || this.alarmItemEntry.IsEnabled;
            set
			{
				// Compares against the derived getter, so assigning true while there is no entry
				// does nothing.
				if(value == this.IsEnabledItem)
				{
					return;
				}

				try
				{
					// Creates the entry on demand under the current Name and registers it with the
					// server's repository when a server is set.
					if(this.alarmItemEntry == null)
					{
						this.alarmItemEntry = new AlarmItemEntry(Name, true, this.dateTimeEditService);

						if(this.server != null)
						{
							this.server.AlarmItemRepository.Add(this.alarmItemEntry);
						}
					}

					this.alarmItemEntry.IsEnabled = value;
				}
				catch(Exception e)
				{
					// Failures are logged at debug level and swallowed; the notifications and the
					// evaluation below still run.
					AlarmItem.log.Debug("Exception in alarm entry:" + e.Message);
				}
				
				this.FirePropertyChanged(AlarmItem.IsEnabledItemPropertyName);
				// Notifies the time property that matches the new state: ItemEnabledTime when
				// enabled, ItemDisabledTime when disabled.
				this.FirePropertyChanged(this.IsEnabledItem ? AlarmItem.ItemEnabledTimePropertyName : AlarmItem.ItemDisabledTimePropertyName);
				// Re-evaluates, so re-enabling can activate at once if the last value still meets
				// the condition.
				this.EvaluateAlarmCondition();
			}
		}

		[PeldevioBrowsable(false)]
		public virtual IDynamicString DynamicString
		{
			get
			{
				if(this.dynamicString == null)
				{
					// Creates the string through the setter, so Owner is assigned and
					// notifications fire on the first read.
					this.DynamicString = new DynamicString(this);
				}

				return this.dynamicString;
			}
			set
			{
				if(this.dynamicString == value)
				{
					return;
				}

				this.dynamicString = value;

				// Null is accepted; Owner is only set on a non-null string.
				if(this.dynamicString != null)
				{
					this.dynamicString.Owner = this;
				}

				// Default is notified as well because Text, StaticText and DefaultText all read
				// from this object.
				this.FirePropertyChanged(DefaultPropertyName);
				this.FirePropertyChanged(AlarmItem.DynamicStringPropertyName);
			}
		}

		[PeldevioBrowsable(false)]
		public Guid GroupId
		{
			get => this.groupId;
            set
			{
				if(value == this.groupId)
				{
					return;
				}

				this.groupId = value;

				// Name is rebuilt only when the component is sited.
				if(this.Site != null)
				{
					this.UpdateName();
				}
				
				// Clears the cached group so AlarmGroup looks up the new id on its next read.
				this.alarmGroup = null;
				this.FirePropertyChanged(AlarmItem.GroupIdPropertyName);
			}
		}

		[PeldevioBrowsable(false)]
		protected virtual string GroupText
		{
			get
			{
				if(this.Server != null)
				{
					// The id is passed by ref, so this call can change the stored groupId.
					var group = this.Server.GetGroup(ref this.groupId);

					if(group != null)
					{
						return group.Text;
					}
				}

				return string.Empty;
			}
		}

		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public string GroupName
		{
			get
			{
				// The server's name for the group id takes precedence; the stored name is only a
				// fallback.
				if(this.Server != null)
				{
					string name = this.Server.GetAlarmGroupName(this.groupId);

					if(!string.IsNullOrEmpty(name))
					{
						return name;
					}
				}

				// With no server name and no stored name, the default group name is stored and
				// returned.
				if(string.IsNullOrEmpty(this.groupName))
				{
					this.groupName = AlarmModule.DefaultGroupName;
				}

				return this.groupName;
			}
			set
			{
				// The stored value is ignored by the getter whenever the server supplies a name.
				this.groupName = value;

				this.UpdateName();
				this.FirePropertyChanged(GroupNamePropertyName);
			}
		}

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public IAlarmServer Server
		{
			get => this.server;
            set
			{
				if(value == this.server)
				{
					return;
				}

				this.server = value;

				// A new server can change GroupName, so the composed Name is rebuilt.
				this.UpdateName();
				this.FirePropertyChanged(AlarmItem.ServerPropertyName);
			}
		}

		[PeldevioBrowsable(false)]
		public Guid Id
		{
			get
			{
				// Id is the key for the server's event lookups, so it is created once and cannot
				// be set from outside.
				if(this.id == Guid.Empty)
				{
					this.id = Guid.NewGuid();
				}

				return this.id;
			}
		}

		/// <summary>
		/// The name of the alarms.
		/// </summary>
		[PeldevioDisplayName("Name")]
		[PeldevioCategory("Design")]
		[PeldevioParenthesizePropertyName(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
		[SupportMultiEdit(false)]
		public override string DisplayName
		{
            get => this.displayName;
            set
			{
				// Null or empty names are rejected before anything changes.
				if(string.IsNullOrEmpty(value))
				{
					throw new ArgumentException(Resx.NameCannotBeEmpty);
				}

				if(value == this.displayName)
				{
					return;
				}

				var oldValue = this.displayName;

				// If UpdateName or the notification throws, the previous display name is restored
				// and the exception is rethrown.
				try
				{
                    this.displayName = value;

                    this.UpdateName();
                    this.FirePropertyChanged("Name");
				}
				catch(Exception)
				{
                    this.displayName = oldValue;
					throw;
				}
			}
		}

        [PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public override string Name
		{
            get => base.Name;
            set
			{
				// Skips the base setter when the name is unchanged.
				if(base.Name == value)
				{
					return;
				}

				base.Name = value;
			}
		}

		/// <summary>
		/// Value to bind
		/// </summary>
		[PeldevioBindable(PeldevioBindingDirection.Source)]
		public override object Value
		{
            // Passes straight through to the base value; the override only adds the binding
            // attribute.
            get => base.Value;
            set => base.Value = value;
        }

		/// <summary>
		/// Output devices of this alarm.
		/// </summary>
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
		protected ICompositeOutputDevices CompositeOutputDevices
		{
            get => this.compositeOutputDevices;
            set
			{
				if(this.compositeOutputDevices == value)
				{
					return;
				}

				this.compositeOutputDevices = value;
				this.FirePropertyChanged(AlarmItem.CompositeOutputDevicesPropertyName);
			}
		}

		/// <summary>
		/// Data connection used to acknowledge the alarm remotely.
		/// </summary>
		[PeldevioDisplayName("Property_RemoteAcknowledge")]
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DataSourceSelectorEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public string RemoteAcknowledge
		{
            // The value is the binding stored under RemoteAcknowledge; the setter replaces it and
            // always notifies.
            get => this.GetBinding(AlarmItem.RemoteAcknowledgePropertyName);
            set
			{
				this.SetBinding(value, RemoteAcknowledgePropertyName);

				this.FirePropertyChanged(AlarmItem.RemoteAcknowledgePropertyName);
			}
		}

		protected virtual string RemoteAckExpressionName
		{
            // Reads and writes the expression name stored under the RemoteAcknowledge key.
            get => this.GetExpressionName(RemoteAcknowledgePropertyName).ExpressionName;
            set => this.SetExpressionName(RemoteAcknowledgePropertyName, value);
        }

		protected virtual void RefreshState()
		{
			// Evaluation still needs enabled input and a received value, so a refresh before the
			// first value does nothing.
			this.EvaluateAlarmCondition();
		}

		[PeldevioDisplayName("Property_IsAcknowledged")]
		[PeldevioBindable(PeldevioBindingDirection.Source)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public bool IsAcknowledged
		{
            // True when the server reports no unacknowledged events for this Id, so Server must be
            // set.
            get => this.GetUnAcknowledgedEvents().Count == 0;
            set
			{
				// Assigning false does nothing; assigning true acknowledges every event with an
				// empty user name.
				if(!value)
				{
					return;
				}

				this.Acknowledge();
			}
		}

		[PeldevioDisplayName("Property_AcknowledgeRequired")]
		public bool AcknowledgeRequired
		{
			get => this.acknowledgeRequired;
            set
			{
				// No equality check, so every assignment notifies.
				this.acknowledgeRequired = value;
				this.FirePropertyChanged(AlarmItem.AcknowledgeRequiredPropertyName);
			}
		}

		[PeldevioDisplayName("Property_EnableDistribution")]
		public bool EnableDistribution
		{
			get => this.allowDistribution;
            set
			{
				// No equality check, so every assignment notifies.
				this.allowDistribution = value;
				this.FirePropertyChanged(AlarmItem.EnableDistributionPropertyName);
			}
		}

		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		[PeldevioEditor("Peldevio.ApplicationFramework.Controls.Dynamics.DynamicTextEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string Text
		{
            // Returns the rendered string, while StaticText returns the raw text; both setters
            // write the same DynamicString.Text.
            get => this.DynamicString.ToString();
            set
			{
				this.DynamicString.Text = value;

				this.FirePropertyChanged(AlarmItem.DefaultPropertyName);
				this.FirePropertyChanged(AlarmItem.TextPropertyName);
			}
		}

		[PeldevioBrowsable(false)]
		[PeldevioLocalizable(true)]
		public string StaticText
		{
            get => this.DynamicString.Text;
            set
			{
				this.DynamicString.Text = value;

				this.FirePropertyChanged(AlarmItem.DefaultPropertyName);
				this.FirePropertyChanged(AlarmItem.StaticTextPropertyName);
			}
		}

		[PeldevioBrowsable(false)]
		public virtual string DefaultText
		{
			// Reads StaticText; the setter discards the assigned value.
			get => this.StaticText;
            set
			{
			}
		}

		/// <summary>
		/// Gets or sets the site of the component.
		/// </summary> 
		public override ISite Site
		{
            get => base.Site;
            set
			{
				base.Site = value;

				if(value != null)
				{
					// Only a site name without an underscore becomes the DisplayName, which then
					// rebuilds Name; a composed name such as "Main_Pump1" leaves the DisplayName
					// unchanged.
					var split = value.Name.Split('_');

					if(split.Length == 1)
					{
						this.DisplayName = split[0];
					}
				}
			}
		}

		[PeldevioDescription("Condition")]
		[PeldevioDisplayName("Property_ComparerType")]
		public virtual ComparerTypes ComparerType
		{
            // Reports EqualTo when no comparer exists.
            get => this.triggerAlarm?.ComparerType ?? ComparerTypes.EqualTo;
            set
			{
				// Changes the existing comparer in place, whereas TriggerValue replaces it.
				this.triggerAlarm.ComparerType = value;
				this.FirePropertyChanged(ComparerTypePropertyName);
			}
		}

		#endregion

		#region IAlarmItem Members

		protected virtual IAlarmGroup AlarmGroup
		{
			get
			{
				// The group is cached until GroupId changes; with no server the cache stays null
				// and the lookup is tried again on the next read.
				if(this.alarmGroup == null)
				{
					if(this.Server != null)
					{
						this.alarmGroup = this.Server.GetGroup(ref this.groupId);
					}
				}

				return this.alarmGroup;
			}
		}

		protected virtual IAlarmServer AlarmServer
		{
            get => this.Server;
            set
			{
				// Setting the server also links the repository entry, either now or once the
				// repository raises DataLoaded.
				this.Server = value;

				if(!this.Server.AlarmItemRepository.Loaded)
				{
					// The repository is not loaded yet, so InitAlarmItemEntries is deferred until
					// its DataLoaded event.
					this.Server.AlarmItemRepository.DataLoaded += this.InitAlarmItemEntries;
				}
				else
				{
					this.InitAlarmItemEntries(null, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The full name for import is just Name.
		/// </summary>
		protected virtual string FullName => this.Name;

		#endregion
		
		#region IAlarmEvents Members

		/// <summary>
		/// Alarm alarm is active
		/// </summary>
		[PeldevioMappedCFEvent("AlarmActive")] //$NON-NLS-1$
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler AlarmActive;

		/// <summary>
		/// Alarm acknowledged
		/// </summary>
		[PeldevioMappedCFEvent("AlarmAcknowledge")] //$NON-NLS-1$
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler AlarmAcknowledge;

		/// <summary>
		/// Alarm has gone inactive.
		/// </summary>
		[PeldevioMappedCFEvent("AlarmInactive")] //$NON-NLS-1$
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler AlarmInactive;

		/// <summary>
		/// Alarm has gone back to normal.
		/// </summary>
		[PeldevioMappedCFEvent("AlarmNormal")] //$NON-NLS-1$
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler AlarmNormal;

		/// <summary>
		/// Information about an alarm event is requested.
		/// </summary>
		[PeldevioMappedCFEvent("AlarmEventInfoRequested")] //$NON-NLS-1$
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler<AlarmEventEventArgs> AlarmEventInfoRequested;

		#endregion

		#region Private Method
		
		private void SetTriggerAlarm(object value)
		{
			// In digital mode the trigger value is always true and the value passed in is ignored.
			if(this.IsDigitalValue)
			{
                // ComparerType is read from the old comparer before it is replaced, so the
                // condition type carries over.
                this.triggerAlarm = new AlarmComparer(true, this.ComparerType);
				return;
			}

			if(value is string str)
			{
                // BestFit turns the text into a typed trigger value before the comparer is built.
                this.triggerAlarm = new AlarmComparer(AlarmComparer.BestFit(str), this.ComparerType);
			}
			else
			{
                this.triggerAlarm = new AlarmComparer(value, this.ComparerType);
			}
		}

		/// <summary>
		/// Creates CompositeOutputDevices.
		/// </summary>
		private void CreateCompositeOutputDevices()
		{
			var manager = ServiceContainerCF.GetServiceSafe<IDeviceManagerServiceCF>();

			// When the lookup yields null, the item keeps no output devices object.
			if(manager == null)
			{
				return;
			}

			this.compositeOutputDevices = manager.CreateCompositeOutputDevicesObject();
		}

		#endregion
		
		#region Public Method

		[EditorBrowsable(EditorBrowsableState.Always)]
		public void Acknowledge()
		{
			// Acknowledges with an empty user name.
			this.Acknowledge(string.Empty);
		}

		public void Acknowledge(string userName)
		{
			// Acknowledges every event the server returns for this Id, including events already
			// acknowledged.
			foreach(IAlarmEvent evt in this.GetEvents())
			{
				evt.Acknowledge(userName);
			}
		}

		protected virtual void UpdateName()
		{
			// Skipped between BeginInit and EndInit; EndInit calls it once at the end.
			if(this.allowNameUpdate)
			{
				// Writes base.Name directly; for example, group "Main" and display name "Pump1"
				// give "Main_Pump1".
				base.Name = string.Format(GroupButtonActionString, this.GroupName, this.DisplayName);
			}
		}

		#endregion

		#region Private Method

		/// <summary>
		/// Returns the events of this alarm
		/// </summary>
		private IEventList GetEvents()
		{
			// The server returns the events by Id, so a server must be set.
			return this.server.GetAlarmEvents(this.Id);
		}

		private IEventList GetUnAcknowledgedEvents()
		{
			return this.server.GetUnAcknowledgedAlarmEvents(this.Id);
		}
		
		/// <summary>
		/// Stays false until the first value change arrives, so the default value is never
		/// evaluated.
		/// </summary>
		private bool ValueReceived { get; set; }

		/// <summary>
		/// Handles the data source changing.
		/// </summary>
		/// <remarks>
		/// Will get called by the base class when the value of a bound source data item changes.
		/// This event should detect if the alarm is to be activated.
		/// </remarks>
		protected override void FireValueChanged()
		{
			// Without a server the change is ignored entirely, including the base notification.
			if(this.server != null)
			{
				this.server.InvokeAction(this.InvokeInUiThread);
			}
		}

		private void InvokeInUiThread()
		{
			// The base notification runs first; the flag and the evaluation follow on the thread
			// used by InvokeAction.
			base.FireValueChanged();

			this.ValueReceived = true;
			this.EvaluateAlarmCondition();
		}

		protected override bool ShouldValueBeUpdated(object value)
		{
			// Accepts every value, so nothing is filtered out at this level.
			return true;
		}

		private void OutputActiveChange(IAlarmEvent alarm)
		{
			if(this.compositeOutputDevices == null)
			{
				return;
			}

			// The output devices receive the event's string form.
			this.compositeOutputDevices.Output(alarm.ToString());
		}

		private void EvaluateAlarmCondition()
		{
			// Evaluates only when input is enabled and a value has been received.
			if(!this.enableValueInput || !this.ValueReceived)
			{
				return;
			}

			if(this.Value == null || this.triggerAlarm == null)
			{
				return;
			}

			try
			{
				// Copies the previous value before overwriting it; with a previous value of 80 and
				// a new value of 95, TrigAlarm receives 95 and a copy of 80.
				VariantValue triggerValue = new VariantValue(this.currentValue.Value);

				this.currentValue.Value = this.Value;

				if(this.triggerAlarm.TrigAlarm(this.currentValue, triggerValue))
				{
					// CanActivateAlarm can still refuse the activation.
					this.ActivateAlarm();
				}
				else
				{
					// Runs on every evaluation that does not trigger, even when no alarm is
					// active.
					this.DeActivateAlarm();
				}
			}
			catch(FormatException)
			{
				// Only a FormatException is caught and logged with the connection, current value,
				// trigger value and name; other exceptions propagate.
				AlarmItem.log.ErrorFormat("DataItem: {0}; Value={1}; Wert: {2}. DisplayName: {3}", this.DataConnection, this.currentValue.ToString(), this.TriggerValue.ToString(), this.DisplayName);
			}
		}

		private void ActivateAlarm()
		{
			IAlarmEvent alarmEvent;

			// An active, disabled or ungrouped alarm, or a disabled server, produces no event.
			if(!this.CanActivateAlarm())
			{
				return;
			}

			// The flag is set before the event is built, so later evaluations do not create
			// duplicates.
			this.alarmIsActive = true;

			// Without RepeatCount every activation creates a new event.
			if(!this.RepeatCount)
			{
				alarmEvent = new AlarmEvent(this);
			}
			else
			{
				var unAcknowledgedEvents = this.GetUnAcknowledgedEvents();

				if(unAcknowledgedEvents.Count == 0)
				{
					alarmEvent = new AlarmEvent(this);
				}
				else
				{
					// With two unacknowledged events, the one at index 1 is reused and its Count
					// goes up by one.
					alarmEvent = (IAlarmEvent)unAcknowledgedEvents[unAcknowledgedEvents.Count - 1];
					alarmEvent.Count++;
					alarmEvent.State = AlarmState.On;
				}
			}

			// Every path ends with the state On before the event is sent to the outputs.
			alarmEvent.State = AlarmState.On;
			this.OutputActiveChange(alarmEvent);
		}

		private bool CanActivateAlarm()
		{
			// A repeated trigger while the alarm is still active is ignored.
			if(this.alarmIsActive)
			{
				return false;
			}

			if(!this.IsEnabled)
			{
				return false;
			}

			if(!this.IsEnabledItem)
			{
				return false;
			}

			// The group must exist and be enabled; each lookup passes groupId by ref.
			if(this.AlarmServer.GetGroup(ref this.groupId) is null)
			{
				return false;
			}

			if(this.AlarmServer.GetGroup(ref this.groupId).IsEnabled is false)
			{
				return false;
			}

			// if alarm engine is disabled, dont activate alarm item
			if(this.AlarmServer.IsEnabled is false)
			{
				return false;
			}

			return true;
		}

		private void DeActivateAlarm()
		{
			// Turns off every event for this Id and then clears the flag, so the next trigger can
			// activate again.
			foreach(IAlarmEvent alarm in GetEvents())
			{
				alarm.AlarmOff();
			}

			this.alarmIsActive = false;
		}

		#endregion

		#region IAlarmChildCallback implementation

		public void Init(IAlarmEvent alarmEvent)
		{
			// Init only raises the flag; once it is set, later events cannot clear it.
			if(this.alarmIsActive)
			{
				return;
			}

			// An event in state On or Changed counts as active.
			this.alarmIsActive = alarmEvent.State == AlarmState.On || alarmEvent.State == AlarmState.Changed;
		}

		protected override bool IsSubItemValid(IComponent component)
		{
			// Returns false for every component.
			return false;
		}

		protected void FireAlarmAlarmActive(IAlarmEvent alarmEvent)
		{
			if(this.AlarmActive == null)
			{
				return;
			}
				
			// The alarm event, not the item, is passed as sender.
			this.AlarmActive(alarmEvent, EventArgs.Empty);
		}

		private void FireAlarmEventTouched(IAlarmEvent alarmEvent)
		{
			if(this.AlarmAcknowledge == null)
			{
				return;
			}

			// Raised for the Changed state; the alarm event is passed as sender.
			this.AlarmAcknowledge(alarmEvent, EventArgs.Empty);
		}

		protected void FireAlarmAlarmInactive(IAlarmEvent alarmEvent)
		{
			if(this.AlarmInactive == null)
			{
				return;
			}
				
			// The alarm event, not the item, is passed as sender.
			this.AlarmInactive(alarmEvent, EventArgs.Empty);
		}

		protected virtual void NotifyStateChanged(AlarmState oldState, AlarmState newState, IAlarmEvent alarmEvent)
		{
			// The group is notified before the item's own events are raised.
			this.NotifyStateChangedChild(oldState, newState, alarmEvent);

			switch(newState)
			{
				// Changed raises AlarmAcknowledge, On raises AlarmActive, Off raises AlarmInactive
				// and Normal raises AlarmNormal; any other state only reaches the group.
				case AlarmState.Changed:
					FireAlarmEventTouched(alarmEvent);
					break;

				case AlarmState.On:
					this.FireAlarmAlarmActive(alarmEvent);
					break;

				case AlarmState.Off:
					this.FireAlarmAlarmInactive(alarmEvent);
					break;

				case AlarmState.Normal:
					this.AlarmNormal?.Invoke(alarmEvent, EventArgs.Empty);
					break;
			}
		}

		private void NotifyStateChangedChild(AlarmState oldState, AlarmState newState, IAlarmEvent alarmEvent)
		{
			var callbackHandler = this.AlarmGroup as IAlarmChildCallback;

			// A null group or a group without the callback interface is skipped.
			if(callbackHandler == null)
			{
				return;
			}
				
			callbackHandler.NotifyStateChanged(oldState, newState, alarmEvent);
		}

		#endregion

		#region Design time support

		protected virtual void BeginInit()
		{
			this.allowNameUpdate = false;
		}

		protected virtual void EndInit()
		{
			this.allowNameUpdate = true;
			// Applies the name once, after all restored properties are in place.
			this.UpdateName();
		}

		#endregion

		#region Designer Support
		
		/// <summary>
		/// The designer parent is the alarm group, which can be null without a server.
		/// </summary>
		protected override object Parent => this.AlarmGroup;

		protected override System.Collections.ICollection Items
		{
			get
			{
				if(this.dynamicString == null)
				{
					// Reads the field, not the property, so listing items does not create the
					// dynamic string.
					return new object[0];
				}

				return new object[] { this.dynamicString };
			}
		}

		/// <summary>
		/// Runs as a DataLoaded handler or directly from the AlarmServer setter, and looks the
		/// entry up by the current composed Name.
		/// </summary>
		public void InitAlarmItemEntries(object sender, EventArgs e)
		{
			if(!this.Server.AlarmItemRepository.ContainsKey(this.Name))
			{
				// A missing key leaves any existing entry unchanged.
				return;
			}

			this.alarmItemEntry = this.Server.AlarmItemRepository[this.Name];
		}

		protected virtual bool FireAlarmEventInfoRequestedEvent(IAlarmEventLight alarmEvent)
		{
			// Copies the delegate once, so the null check and the call use the same handlers.
			var evt = this.AlarmEventInfoRequested;

			if(evt == null)
			{
				// With no handler, the request is passed to the group and its result returned.
				return this.AlarmGroup.FireAlarmEventInfoRequestedEvent(alarmEvent);
			}

			// With a handler, the item is the sender and the request counts as handled.
			evt(this, new AlarmEventEventArgs(alarmEvent));

			return true;
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// Disposes the dynamic string only when disposing is true; the base class is
				// disposed in both cases.
				if(this.dynamicString != null)
				{
					this.dynamicString.DisposeDisposable();
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Interface implementations
		#region IImportInfo

		/// <summary>
		/// The explicit interface members below forward to the class's own members, so setter
		/// rules, notifications and evaluation still apply.
		/// </summary>
		string IImportInfo.FullName => this.FullName;

        #endregion

        #region IAlarmItem
        #region string members

        string IAlarmItem.ActionName
        {
            get => base.ActionName;
            set => base.ActionName = value;
        }

        string IAlarmItem.OutputDevices
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.OutputDevices;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.OutputDevices = value;
        }

		string IAlarmItem.Contacts
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.Contacts;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.Contacts = value;
        }

        #endregion

        #region bool members

        bool IAlarmItem.AcknowledgeRequired
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.AcknowledgeRequired;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.AcknowledgeRequired = value;
        }

		bool IAlarmItem.EnableDistribution
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.EnableDistribution;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.EnableDistribution = value;
        }

		bool IAlarmItem.History
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.History;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.History = value;
        }

		bool IAlarmItem.RepeatCount
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.RepeatCount;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.RepeatCount = value;
        }

		bool IAlarmItem.IsEnabledItem
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.IsEnabledItem;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.IsEnabledItem = value;
        }

		/// <summary>
		/// Both times come from the repository entry and are null when there is none.
		/// </summary>
		DateTime? IAlarmItem.ItemEnabledTime => this.alarmItemEntry?.EnabledTime;

        DateTime? IAlarmItem.ItemDisabledTime => this.alarmItemEntry?.DisabledTime;

        #endregion

        Guid IAlarmItem.GroupId
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.GroupId;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.GroupId = value;
        }
		
		IAlarmGroup IAlarmItem.AlarmGroup
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.AlarmGroup;
        }

		string IAlarmItem.Text
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.Text;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.Text = value;
        }

		string IAlarmItem.StaticText
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.StaticText;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.StaticText = value;
        }

		string IAlarmItem.DefaultText
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.DefaultText;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.DefaultText = value;
        }

		object IAlarmItem.Value
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.Value;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.Value = value;
        }

		string IAlarmItem.GroupName
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.GroupName;
        }

		string IAlarmItem.GroupText
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.GroupText;
        }

		string IAlarmItem.DisplayName
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.DisplayName;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.DisplayName = value;
        }

        [System.Diagnostics.DebuggerStepThrough]
		void IAlarmItem.Init(IAlarmEvent a)
		{
			this.Init(a);
		}

		string IAlarmItem.Name => this.Name;

        #region ValueConnectionItemBase members

        string IAlarmItem.DataConnection
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.DataConnection;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.DataConnection = value;
        }

		ComparerTypes IAlarmItem.ComparerType
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.ComparerType;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.ComparerType = value;
        }

		object IAlarmItem.TriggerValue
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.TriggerValue;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.TriggerValue = value;
        }

		bool IAlarmItem.IsDigitalValue
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.IsDigitalValue;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.IsDigitalValue = value;
        }

		string IAlarmItem.RemoteAcknowledge
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.RemoteAcknowledge;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.RemoteAcknowledge = value;
        }

		#endregion

		/// <summary>
		/// The colours come from the group, so a group must be resolvable.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		SolidBrush IAlarmItem.GetBackBrush(AlarmState a)
		{
			return this.AlarmGroup.GetBackBrush(a);
		}

		[System.Diagnostics.DebuggerStepThrough]
		SolidBrush IAlarmItem.GetForeBrush(AlarmState a)
		{
			return this.AlarmGroup.GetForeBrush(a);
		}

        [System.Diagnostics.DebuggerStepThrough]
		void IAlarmItem.RefreshState()
		{
			this.RefreshState();
		}

		/// <summary>
		/// Assigning through the interface re-evaluates the alarm condition.
		/// </summary>
		bool IAlarmItem.EnableValueInput
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.EnableValueInput;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.EnableValueInput = value;
        }

		string IAlarmItem.RemoteAckExpressionName
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.RemoteAckExpressionName;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.RemoteAckExpressionName = value;
        }

		/// <summary>
		/// Returns the same binding string as RemoteAcknowledge.
		/// </summary>
		string IAlarmItem.RemoteAckDataItem => this.RemoteAcknowledge;

        /// <summary>
        /// Maps to the base value's expression name.
        /// </summary>
        string IAlarmItem.ExpressionName
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => base.ValueExpressionName;
            [System.Diagnostics.DebuggerStepThrough]
            set => base.ValueExpressionName = value;
        }

		#endregion

		#region IAlarmBase

		[System.Diagnostics.DebuggerStepThrough]
		void IAlarmBase.Acknowledge()
		{
			this.Acknowledge();
		}

		[System.Diagnostics.DebuggerStepThrough]
		void IAlarmBase.Acknowledge(string a)
		{
			this.Acknowledge(a);
		}

        bool IAlarmBase.IsEnabled
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.IsEnabled;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.IsEnabled = value;
        }

		Guid IAlarmBase.Id
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.Id;
        }

		ICompositeOutputDevices IAlarmBase.CompositeOutputDevices
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.CompositeOutputDevices;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.CompositeOutputDevices = value;
        }

		/// <summary>
		/// Assigning through the interface also links the repository entry.
		/// </summary>
		IAlarmServer IAlarmBase.AlarmServer
		{
			[System.Diagnostics.DebuggerStepThrough]
			get => this.AlarmServer;
			[System.Diagnostics.DebuggerStepThrough]
			set => this.AlarmServer = value;
        }

		[System.Diagnostics.DebuggerStepThrough]
		void IAlarmBase.UpdateName()
		{
			this.UpdateName();
		}

		[System.Diagnostics.DebuggerStepThrough]
		bool IAlarmBase.FireAlarmEventInfoRequestedEvent(IAlarmEventLight a)
		{
			return this.FireAlarmEventInfoRequestedEvent(a);
		}

		#endregion

		#region IAlarmEvents

		/// <summary>
		/// The interface event shares its handler list with the public event.
		/// </summary>
		event EventHandler<AlarmEventEventArgs> IAlarmBase.AlarmEventInfoRequested
		{
			[System.Diagnostics.DebuggerStepThrough]
			add => this.AlarmEventInfoRequested += value;

			[System.Diagnostics.DebuggerStepThrough]
            remove => this.AlarmEventInfoRequested -= value;
        }

		#endregion

		#region IDynamicText

		IDynamicString IDynamicText.DynamicString
		{
            [System.Diagnostics.DebuggerStepThrough]
            get => this.DynamicString;
            [System.Diagnostics.DebuggerStepThrough]
            set => this.DynamicString = value;
        }

		#endregion

		#region ISupportInitialize

		/// <summary>
		/// BeginInit and EndInit must be called as a pair, or Name stays frozen.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		void ISupportInitialize.BeginInit()
		{
			this.BeginInit();
		}

		[System.Diagnostics.DebuggerStepThrough]
		void ISupportInitialize.EndInit()
		{
			this.EndInit();
		}

		#endregion

		#region IAlarmChildCallback

		/// <summary>
		/// Entry point for event state changes; the group and the item's events are notified from
		/// here.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		void IAlarmChildCallback.NotifyStateChanged(AlarmState a, AlarmState b, IAlarmEvent e)
		{
			this.NotifyStateChanged(a, b, e);
		}

		#endregion

		#region IAlarmEvents

		/// <summary>
		/// Each interface event shares its handler list with the public event of the same name.
		/// </summary>
		event EventHandler IAlarmEvents.AlarmAcknowledge
		{
			[System.Diagnostics.DebuggerStepThrough]
			add => this.AlarmAcknowledge += value;

			[System.Diagnostics.DebuggerStepThrough]
            remove => this.AlarmAcknowledge -= value;
        }

		event EventHandler IAlarmEvents.AlarmActive
		{
			[System.Diagnostics.DebuggerStepThrough]
			add => this.AlarmActive += value;

			[System.Diagnostics.DebuggerStepThrough]
            remove => this.AlarmActive -= value;
        }

		event EventHandler IAlarmEvents.AlarmInactive
		{
			[System.Diagnostics.DebuggerStepThrough]
			add => this.AlarmInactive += value;

			[System.Diagnostics.DebuggerStepThrough]
            remove => this.AlarmInactive -= value;
        }

		event EventHandler IAlarmEvents.AlarmNormal
		{
			[System.Diagnostics.DebuggerStepThrough]
			add => this.AlarmNormal += value;
			[System.Diagnostics.DebuggerStepThrough]
            remove => this.AlarmNormal -= value;
        }

		#endregion

		#endregion
	}
}
