/*
 * Read-only view of an alarm group's name, text and back and fore colors for each alarm state.
 */
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAlarmGroupInfo
    {
        string Name { get; }
        string Text { get; }
        Color NormalBackColor { get; }
        Color NormalForeColor { get; }
        Color AcknowledgeBackColor { get; }
        Color AcknowledgeForeColor { get; }
        Color ActiveBackColor { get; }
        Color ActiveForeColor { get; }
        Color InactiveBackColor { get; }
        Color InactiveForeColor { get; }

        /// <summary>
        /// Lets a caller pick a color by AlarmState instead of choosing among the eight color
        /// properties itself.
        /// </summary>
        Color GetBackColor(AlarmState state);
        Color GetForeColor(AlarmState state);
    }
}
