using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the public properties of an alarm item
    /// </summary>
    public interface IAlarmItem : IAlarmBase, ISupportInitialize
    {

        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets or sets the flag that indicates if this alarm needs to be acknowledged or not
        /// </summary>
        bool AcknowledgeRequired { get; set; }

        /// <summary>
        /// Per-item counterpart of the group's EnableDistribution flag.
        /// </summary>
        bool EnableDistribution { get; set; }

        /// <summary>
        /// Gets or sets the comparer method.
        /// </summary>
        ComparerTypes ComparerType { get; set; }

        /// <summary>
        /// Gets or sets the flag that indicates if this alarm needs to be saved in history
        /// </summary>
        bool History { get; set; }

        /// <summary>
        /// Gets the alarm group.
        /// </summary>
        IAlarmGroup AlarmGroup { get; }

        /// <summary>
        /// Gets or sets the alarm group id.
        /// </summary>
        Guid GroupId { get; set; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Gets or sets the static text.
        /// </summary>
        string StaticText { get; set; }

        /// <summary>
        /// Gets or sets the default text.
        /// </summary>
        string DefaultText { get; set; }

        /// <summary>
        /// Gets or sets the alarm trigger value.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Gets or sets the triggering value of the alarm without type conversion.
        /// </summary>
        object TriggerValue { get; set; }

        /// <summary>
        /// Gets or sets the digital value.
        /// </summary>
        bool IsDigitalValue { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Gets the alarm group name.
        /// </summary>
        string GroupName { get; }

        /// <summary>
        /// Gets the alarm group text.
        /// </summary>
        string GroupText { get; }

        /// <summary>
        /// Takes an alarm event, which ties item setup to an existing IAlarmEvent; the item also
        /// implements ISupportInitialize, so BeginInit and EndInit can bracket property assignment.
        /// </summary>
        void Init(IAlarmEvent alarmEvent);

        /// <summary>
        /// Gets the fore color for the specified state.
        /// </summary>
        /// <param name="state">The state for which to return the color.</param>
        /// <returns>The color of the specified state.</returns>
        System.Drawing.SolidBrush GetForeBrush(AlarmState state);

        /// <summary>
        /// Gets the back color for the specified state.
        /// </summary>
        /// <param name="state">The state for which to return the color.</param>
        /// <returns>The color of the specified state.</returns>
        System.Drawing.SolidBrush GetBackBrush(AlarmState state);

        /// <summary>
        /// Same property name as the group's ActionName, held separately on each item.
        /// </summary>
        String ActionName { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether the operator can input a new setpoint for this alarm.
        /// </summary>
        bool EnableValueInput { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates that the operator re-captures a Repeat count of 2 or greater and the count overflows, the alarm active is set.
        /// </summary>
        bool RepeatCount { get; set; }

        /// <summary>
        /// Gets or sets the state of the alarm item.
        /// </summary>
        bool IsEnabledItem { get; set; }

        /// <summary>
        /// Gets the time the alarm item transition to enabled.
        /// </summary>
        DateTime? ItemEnabledTime { get; }

        /// <summary>
        /// Gets the time the alarm item transition to disabled.
        /// </summary>
        DateTime? ItemDisabledTime { get; }

        /// <summary>
        /// Refreshes alarm item evaluation.
        /// </summary>
        void RefreshState();
        /// <summary>
        /// OutputDevices and Contacts are plain strings here, while ICompositeOutputDevices exposes
        /// them as lists plus string-conversion properties.
        /// </summary>
        String OutputDevices { get; set; }
        String Contacts { get; set; }
        String DataConnection { get; set; }
        String RemoteAcknowledge { get; set; }
        String RemoteAckExpressionName { get; set; }
        /// <summary>
        /// Read-only, matching the group's RemoteAckDataItem.
        /// </summary>
        String RemoteAckDataItem { get; }
        String ExpressionName { get; set; }
        /// <summary>
        /// Item text can come from a dynamic string object as well as the Text, StaticText and
        /// DefaultText strings above.
        /// </summary>
        IDynamicString DynamicString { get; set; }
    }
}
