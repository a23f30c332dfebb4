namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// Separators of the OPC UA import messages.
    /// </summary>
    internal static class Constants
    {
        public const string Colon = ":";

        public const string WhiteSpace = " ";

        /// <summary>The start of the name of a session the tag import opens.</summary>
        public const string OpcUaTransportKeyName = "OpcUaTransportKeyName";
    }
}
