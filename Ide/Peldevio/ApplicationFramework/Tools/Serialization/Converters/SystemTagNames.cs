namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Names of system tags the converters look for.
    /// </summary>
    internal static class SystemTagNames
    {
        /// <summary>
        /// The enhanced debug logging system tag's name (TextsCF.SystemTagEnableEnhancedDebugLoggingName).
        /// </summary>
        public const string EnableEnhancedDebugLoggingTagName = "SystemTagEnableEnhancedDebugLogging";
    }
}
