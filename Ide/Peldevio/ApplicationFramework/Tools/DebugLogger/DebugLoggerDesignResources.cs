namespace Peldevio.ApplicationFramework.Tools.DebugLogger
{
    /// <summary>
    /// The debug logger design tool's texts. No resource file holds them: each is its own name.
    /// </summary>
    internal static class DebugLoggerDesignResources
    {
        internal const string M_DebugLoggerDesignToolName = nameof(M_DebugLoggerDesignToolName);
    }
}
