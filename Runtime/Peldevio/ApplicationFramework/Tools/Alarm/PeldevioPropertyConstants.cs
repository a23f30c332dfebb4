namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    /// <summary>
    /// The names of the alarm server's bindable properties, under which their expressions are kept.
    /// </summary>
    internal static class PeldevioPropertyConstants
    {
        public const string IsAcknowledged = "IsAcknowledged";
        public const string IsCleared = "IsCleared";
        public const string IsEnabled = "IsEnabled";
    }
}
