// Stand-in for an operator panel's transfer service (a device): answers discovery on the terminal port and
// accepts connections there (the transfer library's commands stop before sending).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TransferPanel
{
    public sealed class PanelStandIn : IDisposable
    {
        public const int TerminalPort = 9999;
        private readonly IDictionary<string, string> settings;
        private readonly UdpClient udp;
        private readonly TcpListener tcp;
        private readonly CancellationTokenSource stop = new CancellationTokenSource();

        /// <param name="address">The address the panel listens on (this machine).</param>
        /// <param name="settings">The panel's settings as it answers discovery (name=value lines).</param>
        public PanelStandIn(IPAddress address, IDictionary<string, string> settings)
        {
            this.settings = settings;
            udp = new UdpClient(new IPEndPoint(address, TerminalPort));
            tcp = new TcpListener(address, TerminalPort);
            tcp.Start();
            Task.Run(AnswerDiscoveryAsync);
            Task.Run(AcceptAsync);
        }

        private async Task AnswerDiscoveryAsync()
        {
            while (!stop.IsCancellationRequested)
            {
                UdpReceiveResult request;
                try { request = await udp.ReceiveAsync().ConfigureAwait(false); }
                catch (ObjectDisposedException) { return; }
                catch (SocketException) { continue; }
                if (Encoding.ASCII.GetString(request.Buffer).Trim() != "request=getip")
                    continue;
                var reply = Encoding.ASCII.GetBytes(string.Join("\r\n", settings.Select(s => s.Key + "=" + s.Value)));
                await udp.SendAsync(reply, reply.Length, request.RemoteEndPoint).ConfigureAwait(false);
            }
        }

        private async Task AcceptAsync()
        {
            while (!stop.IsCancellationRequested)
            {
                TcpClient client;
                try { client = await tcp.AcceptTcpClientAsync().ConfigureAwait(false); }
                catch (ObjectDisposedException) { return; }
                catch (SocketException) { return; }
                client.Close();
            }
        }

        public void Dispose()
        {
            stop.Cancel();
            udp.Close();
            tcp.Stop();
        }
    }
}
