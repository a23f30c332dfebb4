namespace Peldevio.ApplicationFramework.Common.Interface
{
    /// <summary>
    /// Messages used when an argument check fails.
    /// </summary>
    public static class LoggingConstants
    {
        public const string ArgumentNull = "The value cannot be null";
        public const string ArgumentEmptyString = "The value cannot be null or an empty string";
        // The system settings tool's name (the IDE's SystemSettingsToolIde); no code shows a value, so the member's own name.
        public const string SystemSettingsService = "SystemSettingsService";
        // The terminal target change tool's name (the IDE's TerminalTargetChangeTool); no code shows a value, so the member's own name.
        public const string LoggingService = "LoggingService";
    }
}
