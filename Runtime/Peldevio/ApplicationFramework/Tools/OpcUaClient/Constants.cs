namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    internal static class Constants
    {
        /// <summary>
        /// The result code of a call to the OPC UA client wrapper that succeeded.
        /// </summary>
        internal const int S_OK = 0;
    }
}
