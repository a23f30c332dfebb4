/*
 * Groups the callback delegate signatures for connection-status and data-change notifications,
 * together with the server status enum they report.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    public class OpcUaTypeHelper
    {
        public OpcUaTypeHelper()
        {
        }

        public delegate void ConnectionStatusChangedCallback(uint clientConnectionId, UAServerStatus statusCode);
        public delegate void DataChangeCallback(uint clientConnectionId, int[] cookies, object[] values, short[] qualities, uint count);

        public enum UAServerStatus
        {
            /// <summary>
            /// Disconnected is pinned to 0, and the members after it take 1 to 8 in declaration
            /// order. Reordering or inserting members changes their numeric values.
            /// </summary>
            Disconnected = 0,
            Connected,
            ConnectionWarningWatchdogTimeout,
            ConnectionErrorApiReconnect,
            ServerShutdown,
            NewSessionCreated,
            ServerCertificateUntrusted,
            ClientCertificateRejected,
            NoMatchingEndpoint
        }
    }
}
