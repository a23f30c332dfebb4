using System;
using System.Threading.Tasks;
using Opc.Ua.Client;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// OpcUa server connection abstraction.
    /// </summary>
    public interface IOpcUaServerConnection : IDisposable
    {
        /// <summary>
        /// Connect to an Opc Ua Server.
        /// </summary>
        /// <param name="url">The url of the Opc Ua Server to connect to.</param>
        Task<ISession> ConnectAsync(string url);

        /// <summary>
        /// Disconnect from theOpcUa Server.
        /// </summary>
        Task DisconnectAsync();

        /// <summary>
        /// The session of the last connect; null before a connect and after a disconnect.
        /// </summary>
        ISession Session { get; }
    }
}
