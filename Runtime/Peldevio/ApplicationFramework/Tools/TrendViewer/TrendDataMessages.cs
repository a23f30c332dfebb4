namespace Peldevio.ApplicationFramework.Tools.TrendViewer
{
    internal static class TrendDataMessages
    {
        internal const string RouteServiceAttributeMissingMessage = "The trend viewer configuration lacks the attribute";
        internal const string RouteServiceAttributeValueMissingMessage = "The trend viewer configuration has no value for the attribute";
        internal const string RouteServiceAttributeValueInvalidMessage = "The trend viewer configuration has an invalid value for the attribute '{0}'.";
    }
}
