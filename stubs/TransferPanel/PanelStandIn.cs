// Stand-in for an operator panel's transfer service (a device): answers discovery on the terminal port,
// answers each command document, and keeps the files sent to it under a folder.
using System;
using System.Collections.Generic;
using System.IO;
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
        private const int XmlMessage = 0;
        private const int FileMessage = 2;
        private readonly IDictionary<string, string> settings;
        private readonly UdpClient udp;
        private readonly TcpListener tcp;
        private readonly CancellationTokenSource stop = new CancellationTokenSource();

        /// <param name="address">The address the panel listens on (this machine).</param>
        /// <param name="receiveFolder">Where the received files are kept, under the target path they are sent to.</param>
        /// <param name="settings">The panel's settings as it answers discovery (name=value lines).</param>
        public PanelStandIn(IPAddress address, string receiveFolder, IDictionary<string, string> settings)
        {
            ReceiveFolder = receiveFolder;
            this.settings = settings;
            udp = new UdpClient(new IPEndPoint(address, TerminalPort));
            tcp = new TcpListener(address, TerminalPort);
            tcp.Start();
            Task.Run(AnswerDiscoveryAsync);
            Task.Run(AcceptAsync);
        }

        public string ReceiveFolder { get; }

        /// <summary>The command documents received, as sent.</summary>
        public IList<string> Commands { get; } = new List<string>();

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
                var _ = Task.Run(() => Serve(client));
            }
        }

        /// <summary>Reads the messages of one connection; each one is answered with an empty (accepting) XML answer.</summary>
        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new BinaryReader(stream))
            using (var writer = new BinaryWriter(stream))
            {
                try
                {
                    while (true)
                    {
                        var type = reader.ReadInt32();
                        if (type == XmlMessage)
                        {
                            var length = reader.ReadInt64();
                            lock (Commands)
                                Commands.Add(Encoding.UTF8.GetString(reader.ReadBytes((int)length)));
                        }
                        else if (type == FileMessage)
                            ReceiveFile(reader);
                        else
                            return;
                        writer.Write(XmlMessage);
                        writer.Write(0L);
                        writer.Flush();
                    }
                }
                catch (EndOfStreamException) { }
                catch (IOException) { }
            }
        }

        /// <summary>File header: name, length, modification time, 0, target directory; then the bytes.</summary>
        private void ReceiveFile(BinaryReader reader)
        {
            var name = Path.GetFileName(reader.ReadString());
            var length = reader.ReadInt64();
            reader.ReadString();
            reader.ReadInt32();
            var targetDirectory = reader.ReadString().Replace('\\', '/').TrimStart('/');
            var folder = Path.Combine(ReceiveFolder, targetDirectory.Replace("..", "_"));
            Directory.CreateDirectory(folder);
            using (var file = File.Create(Path.Combine(folder, name)))
            {
                var buffer = new byte[65536];
                while (length > 0)
                {
                    var read = reader.Read(buffer, 0, (int)Math.Min(buffer.Length, length));
                    if (read == 0)
                        throw new EndOfStreamException();
                    file.Write(buffer, 0, read);
                    length -= read;
                }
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
