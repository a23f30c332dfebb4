/*
 * Holds a serializable copy of an alarm group's name, display text and the foreground and
 * background colors for each alarm state, and returns the color that matches a given state. The
 * copying constructor reads each value from a live IAlarmGroup once, so later changes to that
 * group do not show up here. The parameterless constructor leaves every value at its default for
 * callers to fill through the setters.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    [Serializable]
    public class AlarmGroupInfo : IAlarmGroupInfo
    {
        public AlarmGroupInfo()
        {
        }

        /// <summary>
        /// Copies every value from alarmGroup; a null argument throws NullReferenceException on the
        /// first read.
        /// </summary>
        public AlarmGroupInfo(IAlarmGroup alarmGroup)
            : this()
        {
            this.Name = alarmGroup.Name;
            this.Text = alarmGroup.Text;

            this.AcknowledgeBackColor = alarmGroup.AcknowledgeBackColor;
            this.ActiveBackColor = alarmGroup.ActiveBackColor;
            this.InactiveBackColor = alarmGroup.InactiveBackColor;
            this.NormalBackColor = alarmGroup.NormalBackColor;

            this.AcknowledgeForeColor = alarmGroup.AcknowledgeForeColor;
            this.ActiveForeColor = alarmGroup.ActiveForeColor;
            this.InactiveForeColor = alarmGroup.InactiveForeColor;
            this.NormalForeColor = alarmGroup.NormalForeColor;
        }

        public string Name { get; set; }

        public string Text { get; set; }

        public Color NormalBackColor { get; set; }

        public Color NormalForeColor { get; set; }

        public Color AcknowledgeBackColor { get; set; }

        public Color AcknowledgeForeColor { get; set; }

        public Color ActiveBackColor { get; set; }

        public Color ActiveForeColor { get; set; }

        public Color InactiveBackColor { get; set; }

        public Color InactiveForeColor { get; set; }

        /// <summary>
        /// Maps the four named states to their foreground colors, with Acknowledged reading
        /// AcknowledgeForeColor. Any other value, such as an integer cast to AlarmState, falls back
        /// to NormalForeColor, so the method never throws.
        /// </summary>
        public Color GetForeColor(AlarmState state)
        {
            switch (state)
            {
                case AlarmState.Normal:
                    return this.NormalForeColor;
                case AlarmState.Active:
                    return this.ActiveForeColor;
                case AlarmState.Inactive:
                    return this.InactiveForeColor;
                case AlarmState.Acknowledged:
                    return this.AcknowledgeForeColor;
                default:
                    return this.NormalForeColor;
            }
        }

        /// <summary>
        /// Uses the same state mapping and the same fallback to the normal color as GetForeColor,
        /// but reads the background properties.
        /// </summary>
        public Color GetBackColor(AlarmState state)
        {
            switch (state)
            {
                case AlarmState.Normal:
                    return this.NormalBackColor;
                case AlarmState.Active:
                    return this.ActiveBackColor;
                case AlarmState.Inactive:
                    return this.InactiveBackColor;
                case AlarmState.Acknowledged:
                    return this.AcknowledgeBackColor;
                default:
                    return this.NormalBackColor;
            }
        }
    }
}
