namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An interface which defines alarm event filtering. 
    /// </summary>
    public interface IAlarmEventFilterGroup
    {
        /// <summary>
        /// name of the filter group
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// indicates whether this filter group is enabled or not
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// determines if the filter will track Active alarms
        /// </summary>
        bool ShowActiveAlarms { get; set; }

        /// <summary>
        /// determines if the filter will track Normal alarms
        /// </summary>
        bool ShowNormalAlarms { get; set; }

        /// <summary>
        /// determines if the filter will track Acknowledged Alarms
        /// </summary>
        bool ShowAcknowledgedAlarms { get; set; }

        /// <summary>
        /// determines if the filter will track Inactive
        /// </summary>
        bool ShowInactiveAlarms { get; set; }
    }
}
