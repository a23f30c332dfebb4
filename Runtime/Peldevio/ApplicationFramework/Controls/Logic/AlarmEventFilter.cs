/*
 * Keeps a set of named alarm filter groups and uses them to copy matching alarms from a source
 * list into a target list, counting the alarms in each state along the way. The groups live in a
 * bindable list, and a name-keyed dictionary is rebuilt from that list whenever it changes, so
 * lookups by name always follow the list. Filter clears the target and walks the source, and for
 * each alarm it asks IsFiltered whether the alarm's group is enabled, shows that state, and
 * whether the row cap is not yet reached. The state counts and the row cap raise PropertyChanged
 * only when their value actually changes. Public interface members forward to protected virtual
 * ones, so subclasses can change the behaviour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Logic
{
	/// <summary>
	/// Implements filtering of AlarmEventList
	/// </summary>
    public class AlarmEventFilter : IAlarmEventFilter, INotifyPropertyChanged, ICloneable
    {
		/// <summary>
		/// Raises the PropertyChanged event on behalf of this object; the explicit event accessors
		/// near the end of the class add and remove handlers on it.
		/// </summary>
		private readonly NotifyPropertyChangedHelperCF notifyPropertyChanged;
		/// <summary>
		/// Holds the groups in their bound order; any change to this list rebuilds
		/// groupsDictionary.
		/// </summary>
		private readonly BindingList<IAlarmEventFilterGroup> groups;
		/// <summary>
		/// Name-keyed view of groups, used by IsFiltered and Contains; it is cleared and filled
		/// again from groups after every list change.
		/// </summary>
		private readonly Dictionary<string, IAlarmEventFilterGroup> groupsDictionary;
		private int numberOfActive;
		private int numberOfInactive;
		private int numberOfNormal;
		private int numberOfAcknowledged;
	    /// <summary>
	    /// Caps how many alarms Filter may put in the target list; it starts at 0, so until it is
	    /// set no alarm passes the filter.
	    /// </summary>
	    private int maximumAlarmRows;

		public AlarmEventFilter()
		{
			this.notifyPropertyChanged = new NotifyPropertyChangedHelperCF(this);
			this.groups = new BindingList<IAlarmEventFilterGroup>();
			// Subscribe before any group is added so the dictionary is built from the very first
			// insertion.
			this.groups.ListChanged += new ListChangedEventHandler(HandleGroupsChanged);
			this.groupsDictionary = new Dictionary<string, IAlarmEventFilterGroup>();
		}
		
		#region IAlarmEventFilter Members

	    public IAlarmEventFilterGroup this[string groupName]
	    {
            // Throws KeyNotFoundException when no group has this name; call Contains first if the
            // name may be absent.
            get { return this.groupsDictionary[groupName]; }
            // Setting adds the group or replaces the one with the same name; a null value creates
            // an empty group with that name.
            set { this.Add(groupName, value); }
	    }

        /// <summary>
        /// Returns collection of available IAlarmEventGroup(s).
        /// </summary>
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
		public IBindingList Groups
		{
			get { return this.groups; }
		}
		
        /// <summary>
        /// Protected virtual number of active alarms.
        /// </summary>
		protected virtual int NumberOfActive
		{
			get { return this.numberOfActive; }
			// The same pattern is used by the other counters and MaximumAlarmRows: an equal value
			// returns early, so PropertyChanged fires only on a real change.
			set {
				if(value == this.numberOfActive)
					return;
				this.numberOfActive = value;
				this.notifyPropertyChanged.FirePropertyChanged("NumberOfActive");
			}
		}

        /// <summary>
        /// Protected virtual number of acknowledged alarms.
        /// </summary>
        protected virtual int NumberOfAcknowledged
        {
            get { return this.numberOfAcknowledged; }
            set {
                if(value == this.numberOfAcknowledged)
                    return;
                this.numberOfAcknowledged = value;
                this.notifyPropertyChanged.FirePropertyChanged("NumberOfAcknowledged");
            }
        }

        /// <summary>
        /// Protected virtual number of inactive alarms.
        /// </summary>
		protected virtual int NumberOfInactive
		{
			get { return this.numberOfInactive; }
			set {
				if(value == this.numberOfInactive)
					return;
				this.numberOfInactive = value;
				this.notifyPropertyChanged.FirePropertyChanged("NumberOfInactive");
			}
		}

        /// <summary>
        /// Protected virtual number of normal alarms.
        /// </summary>
		protected virtual int NumberOfNormal
		{
			get { return this.numberOfNormal; }
			set {
				if(value == this.numberOfNormal)
					return;
				this.numberOfNormal = value;
				this.notifyPropertyChanged.FirePropertyChanged("NumberOfNormal");
			}
		}

        /// <summary>
        /// Protected virtual filter is active.
        /// </summary>
		protected virtual bool FilterIsActive
		{
            // True as soon as any group hides at least one of the four states; the group's Enabled
            // flag is not looked at here.
            get {
                foreach (IAlarmEventFilterGroup filterGroup in this.groupsDictionary.Values) {
                    if(   !filterGroup.ShowAcknowledgedAlarms
                       || !filterGroup.ShowActiveAlarms
                       || !filterGroup.ShowInactiveAlarms
                       || !filterGroup.ShowNormalAlarms ) {
                        return true;
                    }
                }
                return false;			    
			}
		}

        /// <summary>
        /// Returns {Set} the maximum number of alarm rows that can be filtered.
        /// </summary>
        /// <value>
        /// The maximum number of alarm rows that can be filtered.
        /// </value>
        public virtual int MaximumAlarmRows
        {
            get { return this.maximumAlarmRows; }
            set {
                if (value == this.maximumAlarmRows)
                    return;
                this.maximumAlarmRows = value;
                this.notifyPropertyChanged.FirePropertyChanged("MaximumAlarmRows");
            }
        }

		/// <summary>
		/// Rebuilds filteredAlarmEventList from alarmEventList; a null target makes this a no-op,
		/// and a null source leaves the target empty while the four counters keep their previous
		/// values.
		/// </summary>
		protected virtual void Filter(IBindingList alarmEventList, IBindingList filteredAlarmEventList)
		{
			if (filteredAlarmEventList == null)
				return;

			int normalCount = 0;
			int activeCount = 0;
			int inactiveCount = 0;
			int acknowledgedCount = 0;

			// The target list is the lock object, so other code that locks on that same list
			// cannot see it half rebuilt.
			lock (filteredAlarmEventList) {
                filteredAlarmEventList.Clear();

				if (alarmEventList != null) {
					for (int index = 0; index < alarmEventList.Count; index++) {
						// Items that are not IAlarmEventLight are skipped entirely: they are
						// neither counted nor shown.
						IAlarmEventLight alarmEvent = alarmEventList[index] as IAlarmEventLight;
						if(alarmEvent != null) {
							// Counting runs before the filter test, so the totals cover every
							// alarm in the source, including those hidden by their group or
							// dropped by the row cap.
							switch(alarmEvent.State) {
                                case AlarmState.Normal:
                                    normalCount++;
                                    break;
                                case AlarmState.Active:
                                    activeCount++;
                                    break;
                                case AlarmState.Inactive:
                                    inactiveCount++;
                                    break;
                                case AlarmState.Acknowledge:
                                    acknowledgedCount++;
                                    break;
							}

							// The target's current size is passed in so IsFiltered can apply the
							// row cap; with a cap of 3, the fourth and later matching alarms are
							// counted but not added.
							if (this.IsFiltered(alarmEvent, filteredAlarmEventList)) {
							    filteredAlarmEventList.Add(alarmEvent);
							}
						}
					}

					// Counters are published only after the loop, so each one fires at most one
					// PropertyChanged per call.
					this.NumberOfNormal = normalCount;
					this.NumberOfActive = activeCount;
					this.NumberOfInactive = inactiveCount;
					this.NumberOfAcknowledged = acknowledgedCount;
				}
			}
		}

		/// <summary>
		/// Adds a group, or replaces the existing group whose Name equals groupName; a null group
		/// is replaced by a new, empty group named groupName.
		/// </summary>
		protected virtual void Add(string groupName, IAlarmEventFilterGroup group)
		{
			if (group == null) {
                group = new AlarmEventFilterGroup();
				group.Name = groupName;
			}

            // The dictionary is keyed by each group's own Name, so the replaced item is located in
            // the list by that Name and not by groupName.
            if (this.groupsDictionary.ContainsKey(groupName)) {
                int index = -1;
                foreach(IAlarmEventFilterGroup existingGroup in this.groups) {
                    if(existingGroup.Name == groupName) {
                        index = this.groups.IndexOf(existingGroup);
                        break;
                    }
                }
                // Assigning by index raises ListChanged on the binding list, which rebuilds the
                // dictionary so it points at the new group.
                this.groups[index] = group;
                return;
            }
			
			// The ListChanged handler then adds the group to the dictionary under its Name.
			this.groups.Add(group);
		}

		protected virtual bool Contains(string groupName)
		{
			return this.groupsDictionary.ContainsKey(groupName);
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Builds a new filter with copies of every group made through the AlarmEventFilterGroup
		/// copy constructor, so changing a group in the clone does not change this filter's groups.
		/// </summary>
		protected virtual object Clone()
		{
			AlarmEventFilter clone = new AlarmEventFilter();

			clone.Groups.Clear();

			// Each Add raises ListChanged on the clone, so the clone's dictionary is rebuilt as
			// the groups are copied.
			foreach (IAlarmEventFilterGroup group in this.groups)
				clone.Groups.Add(new AlarmEventFilterGroup(group));

			// Fields are written directly, so the clone raises no PropertyChanged while it is
			// being set up.
			clone.numberOfActive = this.numberOfActive;
			clone.numberOfInactive = this.numberOfInactive;
			clone.numberOfNormal = this.numberOfNormal;
			clone.numberOfAcknowledged = this.numberOfAcknowledged;
            clone.maximumAlarmRows = this.maximumAlarmRows;

			return clone;
		}

		#endregion

		/// <summary>
		/// Returns true only if the alarm is not filtered.  It returns false in all other cases.
		/// </summary>
		/// <param name="alarmEvent">The alarm to test.</param>
		private bool IsFiltered(IAlarmEventLight alarmEvent, IBindingList filteredAlarmEventList)
		{
            // Returns true when the alarm should be shown; the checks run in order: row cap, known
            // group, enabled group, then the flag for the alarm's state.
            int currentlyShownAlarmsCount = filteredAlarmEventList.Count;
            int showThisManyAlarmsTotal = this.maximumAlarmRows;

            // With maximumAlarmRows at 0 or below this is true from the start, so no alarm is
            // shown.
            if (currentlyShownAlarmsCount >= showThisManyAlarmsTotal) {
                return false;
            }
            // Alarms whose group name matches no group are hidden.
            if (!Contains(alarmEvent.AlarmGroupName)) {
                return false;
            }

            IAlarmEventFilterGroup group = groupsDictionary[alarmEvent.AlarmGroupName];
			
			if(group == null || !group.Enabled)
				return false;

			AlarmState currentAlarmState = alarmEvent.State;

			// Each state is shown only when its matching Show flag is set on the group.
			switch (currentAlarmState) {
				case AlarmState.Normal:
					if(!group.ShowNormalAlarms)
						return false;
					return true;
                case AlarmState.Active:
					if(!group.ShowActiveAlarms)
						return false;
					return true;
                case AlarmState.Inactive:
					if(!group.ShowInactiveAlarms)
						return false;
					return true;
                case AlarmState.Acknowledge:
					if(!group.ShowAcknowledgedAlarms)
						return false;
					return true;
			}
			
			// States other than the four handled above are hidden.
			return false;
		}

		private void HandleGroupsChanged(object sender, ListChangedEventArgs e)
		{
            this.UpdateGroupsDictionary();
		}

        /// <summary>
        /// Rebuilds the dictionary from scratch on every list change, so removals, replacements and
        /// moves are all reflected.
        /// </summary>
        private void UpdateGroupsDictionary()
        {
            this.groupsDictionary.Clear();

            foreach (IAlarmEventFilterGroup group in this.groups) {
                // Dictionary.Add throws on a duplicate or null key, so group names must be unique
                // and non-null.
                this.groupsDictionary.Add(group.Name, group);
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Implemented explicitly, so handlers must be attached through an INotifyPropertyChanged
        /// reference; they are stored on the helper that raises the events.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { this.notifyPropertyChanged.PropertyChanged += value; }
            remove { this.notifyPropertyChanged.PropertyChanged -= value; }
        }

        #endregion

        #region IAlarmEventFilter Members

        /// <summary>
        /// Returns number of active alarms.
        /// </summary>
        int IAlarmEventFilter.NumberOfActive
        {
            // These explicit interface members only forward to the protected virtual members
            // above, so overriding those changes what callers of the interface see.
            [DebuggerStepThrough()]
            get { return this.NumberOfActive; }
        }

        /// <summary>
        /// Returns number of inactive alarms.
        /// </summary>
        int IAlarmEventFilter.NumberOfInactive
        {
            [DebuggerStepThrough()]
            get { return this.NumberOfInactive; }
        }

        /// <summary>
        /// Returns number of acknowledged alarms.
        /// </summary>
        int IAlarmEventFilter.NumberOfAcknowledged
        {
            [DebuggerStepThrough()]
            get { return this.NumberOfAcknowledged; }
        }

        /// <summary>
        /// Returns number of normal alarms.
        /// </summary>
        int IAlarmEventFilter.NumberOfNormal
        {
            [DebuggerStepThrough()]
            get { return this.NumberOfNormal; }
        }

        /// <summary>
        /// Returns collection of available IAlarmEventFilterGroup(s).
        /// </summary>
        IBindingList IAlarmEventFilter.Groups
        {
            [DebuggerStepThrough()]
            get { return this.Groups; }
        }

        /// <summary>
        /// Returns if filter is active.
        /// </summary>
        bool IAlarmEventFilter.FilterIsActive
        {
            [DebuggerStepThrough()]
            get { return this.FilterIsActive; }
        }

        /// <summary>
        /// Returns and sets the maximum number of alarm rows that can be filtered.
        /// </summary>
        int IAlarmEventFilter.MaximumAlarmRows
        {
            [DebuggerStepThrough()]
            get { return this.MaximumAlarmRows; }
            [DebuggerStepThrough()]
            set { this.MaximumAlarmRows = value; }
        }

        [DebuggerStepThrough()]
        void IAlarmEventFilter.Filter(IBindingList alarmEventList, IBindingList filteredAlarmEventList)
        {
            this.Filter(alarmEventList, filteredAlarmEventList);
        }

        [DebuggerStepThrough()]
        void IAlarmEventFilter.Add(string groupName, IAlarmEventFilterGroup group)
        {
            this.Add(groupName, group);
        }

        [DebuggerStepThrough()]
        bool IAlarmEventFilter.Contains(string groupName)
        {
            return this.Contains(groupName);
        }

        /// <summary>
        /// Applies the same four state flags to every group; a group is enabled only when its name
        /// is in alarmGroupsToShow, or in every case when that list is null.
        /// </summary>
        protected virtual void SetAlarmFilter(bool showActiveAlarms, bool showInctiveAlarms, bool showNormalAlarms, bool showAcknowledgedAlarms, List<string> alarmGroupsToShow)
		{
			foreach (IAlarmEventFilterGroup group in this.Groups) {
				bool enabled = CheckIfGroupEnabled(group, alarmGroupsToShow);

				this.SetGroupFilter(group, enabled, showActiveAlarms, showInctiveAlarms, showNormalAlarms, showAcknowledgedAlarms);
			}
		}

		private bool CheckIfGroupEnabled(IAlarmEventFilterGroup group, List<string> alarmGroupsToShow)
		{
			// A null list means no restriction on groups, while an empty list disables every
			// group.
			if (alarmGroupsToShow == null)
				return true;
			return alarmGroupsToShow.Contains(group.Name);
		}

		/// <summary>
		/// A null group is ignored; otherwise all five settings are overwritten and none is kept
		/// from before.
		/// </summary>
		private void SetGroupFilter(IAlarmEventFilterGroup group, bool enabled, bool showActiveAlarms, bool showInctiveAlarms, bool showNormalAlarms, bool showAcknowledgedAlarms)
		{
			if (group == null)
				return;

			group.Enabled = enabled;
			group.ShowActiveAlarms = showActiveAlarms;
			group.ShowInactiveAlarms = showInctiveAlarms;
			group.ShowNormalAlarms = showNormalAlarms;
			group.ShowAcknowledgedAlarms = showAcknowledgedAlarms;
		}

	    [DebuggerStepThrough()]
	    object ICloneable.Clone()
	    {
	        // Forwards to the protected virtual Clone, which returns a new AlarmEventFilter with
	        // copied groups, counters and row cap.
	        return this.Clone();
	    }

        void IAlarmEventFilter.SetAlarmFilter(bool showActiveAlarms, bool showInctiveAlarms, bool showNormalAlarms, bool showAcknowledgedAlarms, List<string> alarmGroupsToShow)
        {
            // Forwards all arguments unchanged to the protected virtual SetAlarmFilter, so a
            // subclass override also applies here.
            this.SetAlarmFilter(showActiveAlarms, showInctiveAlarms, showNormalAlarms, showAcknowledgedAlarms, alarmGroupsToShow);
        }

	    #endregion
    }
}
