namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// The names the tools give themselves.
    /// </summary>
    internal static class PropertyNames
    {
        internal const string TrendDataToolCF = "TrendDataToolCF";
        internal const string TimerToolCF = "TimerToolCF";
    }
}
