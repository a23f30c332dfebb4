/*
 * Models a lightweight alarm event record. It holds an alarm's identity, display strings, state,
 * four nullable timestamps, brushes, a count and a sort index, and reports changes through two
 * channels. FirePropertyChanged sends each notification first to handlers attached to this
 * instance through INotifyPropertyChanged or LocalPropertyChanged, then to the static
 * PropertyChanged event shared by every instance, with the changed instance as sender. Only the
 * Count, Id, AlarmItemDisplayName and four time setters notify, and only when the value differs.
 * The explicit IAlarmEventLight and IAlarmEventBase members forward to the virtual properties, so
 * overrides apply through either interface.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.MultiLanguage;

#endregion

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
	[Serializable]
	public class AlarmEventLight :
		IAlarmEventLight, IAlarmEventBase, INotifyPropertyChanged
	{
		#region Properties

		#region Protected properties

        /// <summary>
        /// These are the property names passed in change notifications. Subscribers compare
        /// PropertyChangedEventArgs.PropertyName against these strings, so renaming a property
        /// means keeping or updating its constant.
        /// </summary>
        protected const string AcknowledgeTimePropertyName = "AcknowledgeTime";
        protected const string ActiveTimePropertyName = "ActiveTime";
        protected const string AlarmItemDisplayNamePropertyName = "AlarmItemDisplayName";
        protected const string BackBrushPropertyName = "BackBrush";
        protected const string CountPropertyName = "Count";
        protected const string DisplayTextPropertyName = "DisplayText";
        protected const string TextPropertyName = "Text";
        protected const string IdPropertyName = "Id";
        protected const string InActiveTimePropertyName = "InActiveTime";
        protected const string NormalTimePropertyName = "NormalTime";
        protected const string PreviousStatePropertyName = "PreviousState";
        protected const string ServerPropertyName = "Server";
        protected const string StatePropertyName = "State";

        /// <summary>
        /// Backs the public static PropertyChanged event. This one delegate list is shared by all
        /// instances, so a handler hears changes from every AlarmEventLight and stays referenced
        /// until it is removed.
        /// </summary>
        private static event PropertyChangedEventHandler InternalStaticPropertyChanged;
        /// <summary>
        /// Per-instance handler list behind LocalPropertyChanged and the explicit
        /// INotifyPropertyChanged event.
        /// </summary>
        private PropertyChangedEventHandler InternalPropertyChanged;
        protected DateTime? m_ActiveTime;
		protected DateTime? m_InActiveTime;
		protected DateTime? m_NormalTime;
		protected DateTime? m_AcknowledgeTime;
		protected int m_Count;
		protected int m_SortIndex;
		/// <summary>
		/// New instances start in Normal state. The parameterless constructor leaves it so, and
		/// leaves all timestamps null.
		/// </summary>
		protected AlarmState m_State = AlarmState.Normal;
		protected SolidBrush m_BackBrush;
		protected SolidBrush m_ForeBrush;
		protected string m_DefaultText;
		protected string m_AlarmItemDisplayName;
		protected Guid m_Id;
		protected string m_DisplayText;
		protected string m_AlarmGroupName;
		protected string m_AlarmGroupText;
		#endregion

		#region Public properties

		public virtual int Count
		{
			get
			{
				return m_Count;
			}
			set
			{
				// Count notifies only on a real change and also raises a change named Text. For
				// example, going from 2 to 3 raises Count then Text, while setting 3 again raises
				// nothing.
				if (value != m_Count)
				{
					m_Count = value;
					FirePropertyChanged(CountPropertyName);
					FirePropertyChanged(TextPropertyName);
				}
			}
		}

		/// <summary>
		/// Private, so it is read and written only through the explicit IAlarmEventLight.SortIndex,
		/// and changes raise no notification.
		/// </summary>
		private int SortIndex
		{
			get
			{
				return m_SortIndex;
			}
			set
			{
				m_SortIndex = value;
			}
		}



		/// <summary>
		/// Fire a property changed event
		/// </summary>
		protected void FirePropertyChanged(string propertyName)
		{
            // Instance handlers run before static ones, and both receive this instance as sender.
            FireLocalPropertyChanged(propertyName);
            InternalFirePropertyChanged(propertyName);
		}

		protected void FireLocalPropertyChanged(string propertyName)
		{
            // The null-conditional invoke makes firing with no subscribers a no-op.
            InternalPropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		private void InternalFirePropertyChanged(string propertyName)
		{
			InternalStaticPropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Subscribing here hears every instance, so a handler must check sender to tell alarms
		/// apart.
		/// </summary>
		public static event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				InternalStaticPropertyChanged += value;
			}
			remove
			{
				InternalStaticPropertyChanged -= value;
			}
		}

		/// <summary>
		/// Protected and virtual so derived classes can intercept subscriptions. The explicit
		/// INotifyPropertyChanged event routes through it, so an override also sees binding
		/// subscriptions.
		/// </summary>
		protected virtual event PropertyChangedEventHandler LocalPropertyChanged
		{
			add
			{
				InternalPropertyChanged += value;
			}
			remove
			{
				InternalPropertyChanged -= value;
			}
		}

		/// <summary>
		/// The brush setters store the reference without a change check or notification, so
		/// listeners are not told when a brush is replaced.
		/// </summary>
		public virtual System.Drawing.SolidBrush BackBrush
		{
			get
			{
				return m_BackBrush;
			}
			set
			{
				m_BackBrush = value;
			}
		}

		public virtual System.Drawing.SolidBrush ForeBrush
		{
			get
			{
				return m_ForeBrush;
            }
			set
			{
				m_ForeBrush = value;
			}
		}

		public virtual Guid Id
		{
			get
			{
				return m_Id;
			}
			// Only derived classes set Id through this property. Outside callers can set it
			// through IAlarmEventBase.Id, while IAlarmEventLight.Id is read-only.
			protected set
			{
				if (value != m_Id)
				{
					m_Id = value;
					FirePropertyChanged(IdPropertyName);
				}
			}
		}

		public virtual string AlarmItemDisplayName
		{
			get
			{
				return m_AlarmItemDisplayName;
			}
			protected set
			{
				if (value != m_AlarmItemDisplayName)
				{
					m_AlarmItemDisplayName = value;
					FirePropertyChanged(AlarmItemDisplayNamePropertyName);
				}
			}
		}

		public virtual DateTime? AcknowledgeTime
		{
			get
			{
				return m_AcknowledgeTime;
			}
			set
			{
				// Lifted nullable comparison: null equals null, and null differs from any date. So
				// clearing a set time notifies, while clearing an already null one does not; the
				// other three time setters behave the same.
				if (value != m_AcknowledgeTime)
				{
					m_AcknowledgeTime = value;
					FireLocalPropertyChanged(AcknowledgeTimePropertyName);
					FirePropertyChanged(AcknowledgeTimePropertyName);
				}
			}
		}

		public virtual DateTime? ActiveTime
		{
			get
			{
				return m_ActiveTime;
			}
			set
			{
				if (value != m_ActiveTime)
				{
					m_ActiveTime = value;
					FireLocalPropertyChanged(ActiveTimePropertyName);
					FirePropertyChanged(ActiveTimePropertyName);
				}
			}
		}

		public virtual DateTime? InActiveTime
		{
			get
			{
				return m_InActiveTime;
			}
			set
			{
				if (value != m_InActiveTime)
				{
					m_InActiveTime = value;
					FireLocalPropertyChanged(InActiveTimePropertyName);
					FirePropertyChanged(InActiveTimePropertyName);
				}
			}
		}

		public virtual DateTime? NormalTime
		{
			get
			{
				return m_NormalTime;
			}
			set
			{
				if (value != m_NormalTime)
				{
					m_NormalTime = value;
					FireLocalPropertyChanged(NormalTimePropertyName);
					FirePropertyChanged(NormalTimePropertyName);
				}
			}
		}

		/// <summary>
		/// Contains the display string for the current state.
		/// </summary>
		public virtual string DisplayState
		{
			get
			{
				// Computed on each read from State. Since the State setter raises no notification,
				// listeners are not told when this text changes.
				return GetStateDisplayText(State);
			}
		}

        /// <summary>
        /// Looks up the translated text for each of the four states, and any other value yields an
        /// empty string. It is static, so callers can label a state without an instance.
        /// </summary>
        public static string GetStateDisplayText(AlarmState state)
        {
            if (state == AlarmState.Active)
            {
                return Resources.Texts.TextsCF.AlarmStateActive.GetTranslation();
            }
            if (state == AlarmState.Acknowledge)
            {
                return Resources.Texts.TextsCF.AlarmStateAcknowledge.GetTranslation();
            }
            if (state == AlarmState.InActive)
            {
                return Resources.Texts.TextsCF.AlarmStateInactive.GetTranslation();
            }
            if (state == AlarmState.Normal)
            {
                return Resources.Texts.TextsCF.AlarmStateNormal.GetTranslation();
            }
            return string.Empty;
        }

        /// <summary>
		/// The current state.
		/// </summary>
		public virtual AlarmState State
		{
			get
			{
				return m_State;
			}
			// Assigns without a change check or notification, unlike Count and the timestamps.
			set
			{
				m_State = value;
			}
		}

		public virtual string DisplayText
		{
			get
			{
				return m_DisplayText;
			}
			set
			{
				m_DisplayText = value;
			}
		}

        public virtual string AlarmGroupName
        {
            get
            {
                return m_AlarmGroupName;
            }
            set
            {
                m_AlarmGroupName = value;
            }
        }

        public virtual string AlarmGroupText
        {
            get
            {
                return m_AlarmGroupText;
            }
            set
            {
                m_AlarmGroupText = value;
            }
        }
        #endregion

        #endregion

        #region Constructors

        public AlarmEventLight()
		{
		}

		/// <summary>
		/// Writes fields directly and bypasses the setters, so constructing an event raises no
		/// notifications and applies no change checks. Count and sortIndex are stored as given,
		/// with no range checks.
		/// </summary>
		public AlarmEventLight(Guid id, string alarmItemDisplayName, string displayText, AlarmState state, DateTime? acknowledgeTime, DateTime? inActiveTime, DateTime? normalTime, DateTime? activeTime, string groupName, string groupText, SolidBrush backBrush, SolidBrush foreBrush, int count, int sortIndex)
		{
			m_Id = id;
			m_AlarmItemDisplayName = alarmItemDisplayName;
			m_DisplayText = displayText;
			m_State = state;
			m_AcknowledgeTime = acknowledgeTime;
			m_InActiveTime = inActiveTime;
			m_NormalTime = normalTime;
			m_ActiveTime = activeTime;
			m_AlarmGroupName = groupName;
			m_AlarmGroupText = groupText;
			m_BackBrush = backBrush;
			m_ForeBrush = foreBrush;
			m_Count = count;
			m_SortIndex = sortIndex;
		}

        #endregion

        #region IAlarmEventLight Member

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            // Binding through INotifyPropertyChanged attaches to the per-instance list, never to
            // the static event.
            add { LocalPropertyChanged += value; }
            remove { LocalPropertyChanged -= value; }
        }

        DateTime? IAlarmEventLight.AcknowledgeTime
        {
            get { return AcknowledgeTime; }
            set { AcknowledgeTime = value; }
        }

        DateTime? IAlarmEventLight.ActiveTime
        {
            get { return ActiveTime; }
            set { ActiveTime = value; }
        }

        DateTime? IAlarmEventLight.InActiveTime
        {
            get { return InActiveTime; }
            set { InActiveTime = value; }
        }

        DateTime? IAlarmEventLight.NormalTime
        {
            get { return NormalTime; }
            set { NormalTime = value; }
        }

        Guid IAlarmEventLight.Id
        {
            get { return Id; }
        }

        AlarmState IAlarmEventLight.State
        {
            get { return State; }
            set { State = value; }
        }

        string IAlarmEventLight.DisplayState
        {
            get { return DisplayState; }
        }

        string IAlarmEventLight.DisplayText
        {
            get { return DisplayText; }
            set { DisplayText = value; }
        }

        string IAlarmEventLight.AlarmGroupText
        {
            get { return AlarmGroupText; }
        }

        string IAlarmEventLight.AlarmGroupName
        {
            get { return AlarmGroupName; }
        }

        string IAlarmEventLight.AlarmItemDisplayName
        {
            get { return AlarmItemDisplayName; }
            // Lets interface callers set the name even though the class property's setter is
            // protected, and a differing value still notifies.
            set { AlarmItemDisplayName = value; }
        }

        int IAlarmEventLight.Count
        {
            get { return Count; }
            set { Count = value; }
        }

        int IAlarmEventLight.SortIndex
        {
            get { return SortIndex; }
            set { SortIndex = value; }
        }

        System.Drawing.SolidBrush IAlarmEventLight.BackBrush
        {
            get { return BackBrush; }
            set { BackBrush = value; }
        }

        System.Drawing.SolidBrush IAlarmEventLight.ForeBrush
        {
            get { return ForeBrush; }
            set { ForeBrush = value; }
        }

        #endregion

        #region IAlarmEventBase Member

        Guid IAlarmEventBase.Id
        {
            get { return Id; }
            // Goes through the protected Id setter, so assigning a differing value via
            // IAlarmEventBase notifies on Id.
            set { Id = value; }
        }

        DateTime? IAlarmEventBase.ActiveTime
        {
            get { return ActiveTime; }
            set { ActiveTime = value; }
        }

        DateTime? IAlarmEventBase.InActiveTime
        {
            get { return InActiveTime; }
            set { InActiveTime = value; }
        }

        DateTime? IAlarmEventBase.AcknowledgeTime
        {
            get { return AcknowledgeTime; }
            set { AcknowledgeTime = value; }
        }

        DateTime? IAlarmEventBase.NormalTime
        {
            get { return NormalTime; }
            set { NormalTime = value; }
        }

        /// <summary>
        /// Forwards to State, so setting it through this interface also raises no notification.
        /// </summary>
        AlarmState IAlarmEventBase.State
        {
            get { return State; }
            set { State = value; }
        }

        #endregion
    }
}
