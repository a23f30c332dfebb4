using System.Collections.Generic;
using System.ComponentModel;


namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
	/// An interface which defines alarm event filtering. 
	/// </summary>
    public interface IAlarmEventFilter : INotifyPropertyChanged
    {
        /// <summary>
        /// gets the total number of active alarm events
        /// </summary>
        int NumberOfActive { get; }

        /// <summary>
        /// gets the total number of inactive alarm events
        /// </summary>
        int NumberOfInactive { get; }

        /// <summary>
        /// gets the total number of acknowledged alarm events
        /// </summary>
        int NumberOfAcknowledged { get; }

        /// <summary>
        /// gets the total number of normal alarm events
        /// </summary>
        int NumberOfNormal { get; }

        /// <summary>
        /// determines whether the filter is active or not
        /// </summary>
        bool FilterIsActive { get; }

        /// <summary>
        /// Gets the groups in this filter
        /// </summary>
        IBindingList Groups { get; }

        /// <summary>
        /// filters the argument
        /// </summary>
        /// <param name="alarmEventList">a IBindingList of alarm events to be filtered</param>
        /// <param name="filteredAlarmEventList">a resulting IBindingList of alarm events after filtering, this result is appended to the filteredAlarmEventList.</param>
        void Filter(IBindingList alarmEventList, IBindingList filteredAlarmEventList);

        /// <summary>
        /// adds a new filter group
        /// </summary>
        /// <param name="groupName">unique group name for the new filter group</param>
        /// <param name="group">filter group to be added</param>
        void Add(string groupName, IAlarmEventFilterGroup group);

        /// <summary>
        /// checks if the filter group with a given name is present
        /// </summary>
        /// <param name="groupName">unique group name</param>
        bool Contains(string groupName);

        /// <summary>
        /// Sets alarm filtering  
        /// </summary>
        /// <param name="showActiveAlarms">True if show active alarm are set</param>
        /// <param name="showInctiveAlarms">True if show inactive alarm are set</param>
        /// <param name="showNormalAlarms">True if show normal alarm are set </param>
        /// <param name="showAcknowledgedAlarms">True if show acknowledge alarm are set</param>
        void SetAlarmFilter(bool showActiveAlarms, bool showInctiveAlarms, bool showNormalAlarms, bool showAcknowledgedAlarms, List<string> alarmGroupsToShow);

        /// <summary>
        /// Sets the maxamimum number of rows that may appear in the alarm dataset;
        /// </summary>
        int MaximumAlarmRows { get; set; }
    }
}
