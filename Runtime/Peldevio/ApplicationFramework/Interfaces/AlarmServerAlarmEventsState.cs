using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Bit flags: Always is all four states combined (0xF), and Never has no bits set.
    /// </summary>
    [Flags]
    public enum AlarmServerAlarmEventsState
    {
        Never = 0x0,
        Active = 0x1,
        Inactive = 0x2,
        Acknowledged = 0x4,
        Normal = 0x8,
        Always = Active | Inactive | Acknowledged | Normal,
        All = Always,
        // The older designer's summary modes, which the designer import reads by name; no code shows
        // their values, so each takes a bit of its own above the four states.
        Stacking = 0x10,
        EventBubbling = 0x20,
        Bubbling = 0x40,
        BubblingWithOverFlow = 0x80,
    }
}
