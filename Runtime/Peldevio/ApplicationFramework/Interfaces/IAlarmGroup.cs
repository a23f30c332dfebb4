using System;
using System.ComponentModel;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An alarm group owns a bindable list of alarm items and the eight state colours (back and
    /// fore for active, inactive, acknowledged and normal) used to draw them.
    /// </summary>
    public interface IAlarmGroup : IAlarmBase
    {
        /// <summary>
        /// Occurs when adding a new alarm item.
        /// </summary>
        event EventHandler<AddMoreAlarmItemInfoEventArgs> AddingNewAlarmItem;

        /// <summary>
        /// Gets the list of alarm items.
        /// </summary>
        BindingList<IAlarmItem> AlarmItems { get; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Gets or sets the name of the action to invoke when auto ack return to normal.
        /// </summary>
        string ActionName { get; set; }

        /// <summary>
        /// Gets or sets the active back color.
        /// </summary>
        Color ActiveBackColor { get; set; }

        /// <summary>
        /// Gets or sets the inactive back color.
        /// </summary>
        Color InactiveBackColor { get; set; }

        /// <summary>
        /// Gets or sets the acknowledge back color.
        /// </summary>
        Color AcknowledgeBackColor { get; set; }

        /// <summary>
        /// Gets or sets the normal back color.
        /// </summary>
        Color NormalBackColor { get; set; }

        /// <summary>
        /// Gets or sets the active fore color.
        /// </summary>
        Color ActiveForeColor { get; set; }

        /// <summary>
        /// Gets or sets the inactive fore color.
        /// </summary>
        Color InactiveForeColor { get; set; }

        /// <summary>
        /// Gets or sets the acknowledge fore color.
        /// </summary>
        Color AcknowledgeForeColor { get; set; }

        /// <summary>
        /// Gets or sets the normal fore color.
        /// </summary>
        Color NormalForeColor { get; set; }

        /// <summary>
        /// Returns the alarm item that matches the specified alarm item ID, or null if the alarm item is not found in the group.
        /// </summary>
        /// <param name="alarmItemID">The alarm item ID.</param>
        /// <returns>Returns the alarm item (or null).</returns>
        IAlarmItem GetAlarmItem(Guid alarmItemID);

        /// <summary>
        /// Returns the alarm item that matches the specified alarm item name, or null if the alarm item is not found in the group.
        /// </summary>
        /// <param name="alarmItemName">The IAlarmItem.Name property to match.</param>
        /// <returns>Returns the alarm item (or null).</returns>
        IAlarmItem GetAlarmItem(string alarmItemName);

        /// <summary>
        /// RemoteAckDataItem has no setter, so it is read-only to callers while RemoteAcknowledge
        /// and RemoteAckExpressionName can be assigned.
        /// </summary>
        String RemoteAcknowledge { get; set; }
        String RemoteAckExpressionName { get; set; }
        String RemoteAckDataItem { get; }

        /// <summary>
        /// Each alarm item also exposes its own EnableDistribution flag, so a group and its items
        /// each carry a separate setting.
        /// </summary>
        bool EnableDistribution { get; set; }

        /// <summary>
        /// Gets the fore color for the specified state.
        /// </summary>
        /// <param name="state">The state for which to return the color.</param>
        /// <returns>The color of the specified state.</returns>
        SolidBrush GetForeBrush(AlarmState state);

        /// <summary>
        /// Gets the back color for the specified state.
        /// </summary>
        /// <param name="state">The state for which to return the color.</param>
        /// <returns>The color of the specified state.</returns>
        SolidBrush GetBackBrush(AlarmState state);
        /// <summary>
        /// Raised alongside the per-item colour and brush members; subscribers are notified through
        /// a plain EventHandler with no event data of their own.
        /// </summary>
        event EventHandler AlarmGroupAcknowledge;

        bool IsAnyActive { get; }

        bool IsAnyAcknowledged { get; }

        bool IsAnyInactive { get; }
    }
}
