namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// Messages of the argument checks of the OPC UA node extractor.
    /// </summary>
    internal static class AssertionMessage
    {
        public const string NullArgument = "NullArgument";

        public const string CountMismatch = "CountMismatch";
    }
}
