namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    /// <summary>
    /// Names the alarm items fall back on.
    /// </summary>
    internal static class AlarmModule
    {
        /// <summary>
        /// The group name an alarm item reports when neither its server nor its settings give one.
        /// </summary>
        public const string DefaultGroupName = "Default";
    }
}
