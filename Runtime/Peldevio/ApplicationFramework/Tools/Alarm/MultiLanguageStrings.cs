namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    /// <summary>
    /// Log texts of the alarm tool.
    /// </summary>
    internal static class MultiLanguageStrings
    {
        public const string PortPropertyMissingErrorMessage = "The remote alarm server settings have no Port: {0}";
    }
}
