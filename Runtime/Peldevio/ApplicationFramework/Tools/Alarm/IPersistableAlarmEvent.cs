namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// An alarm event that is stored on its own and is written again only when it changed.
    /// </summary>
    public interface IPersistableAlarmEvent : IAlarmEvent
    {
        /// <summary>
        /// Whether the event changed since it was last stored.
        /// </summary>
        bool IsDirty { get; }
    }
}
