namespace Peldevio.ApplicationFramework.Resources.Texts
{
    /// <summary>
    /// Names of the alarm event types.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// The type an alarm event stores and is looked up by: AlarmEvent's AlarmEventType, which is empty.
        /// </summary>
        public const string Alarm = "";
    }
}
