using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The indicator that shows the notifications and active alarms on the main screen.
    /// </summary>
    public interface IAlarmIndicator
    {
        /// <summary>
        /// The name of the indicator.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Whether the operator may drag the indicator.
        /// </summary>
        bool IsIconDraggable { get; set; }

        /// <summary>
        /// Where the indicator stands at the start.
        /// </summary>
        AlarmIconPosition StartPosition { get; set; }

        /// <summary>
        /// The icon shown.
        /// </summary>
        AlarmIconType AlarmIcon { get; set; }

        /// <summary>
        /// Whether the icon is drawn for a dark theme.
        /// </summary>
        bool IsDarkMode { get; }

        /// <summary>
        /// Occurs when the mouse is released over the indicator.
        /// </summary>
        event EventHandler MouseUpEvent;

        /// <summary>
        /// Occurs when the mouse is pressed over the indicator.
        /// </summary>
        event EventHandler MouseDownEvent;

        /// <summary>
        /// Raises <see cref="MouseUpEvent"/>.
        /// </summary>
        void OnMouseUp(object sender, EventArgs e);

        /// <summary>
        /// Raises <see cref="MouseDownEvent"/>.
        /// </summary>
        void OnMouseDown(object sender, EventArgs e);

        /// <summary>
        /// Gives the indicator its default name.
        /// </summary>
        void UpdateName();
    }
}
