using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces.SecureMail;
using Peldevio.ApplicationFramework.Tools.RebexSecureMail;
using Xunit;

namespace Tests.Tools
{
    public class DesktopSecureMailTests
    {
        /// <summary>
        /// Plays a mail server on this machine for one session and gives back the mail data it received.
        /// </summary>
        private static async Task<string> ReceiveOneMail(TcpListener listener)
        {
            using (var client = await listener.AcceptTcpClientAsync())
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                var data = new StringBuilder();
                await writer.WriteLineAsync("220 localhost");
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    string command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line;
                    if (command == "DATA")
                    {
                        await writer.WriteLineAsync("354 go on");
                        while ((line = await reader.ReadLineAsync()) != null && line != ".")
                        {
                            data.AppendLine(line);
                        }
                        await writer.WriteLineAsync("250 queued");
                    }
                    else if (command == "QUIT")
                    {
                        await writer.WriteLineAsync("221 bye");
                        break;
                    }
                    else
                    {
                        await writer.WriteLineAsync("250 ok");
                    }
                }

                return data.ToString();
            }
        }

        [Fact]
        public async Task TheDesktopSecureMailSendsTheMessageToTheServerOfItsSettings()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var received = ReceiveOneMail(listener);
                ISmtp mail = new SecureMail();
                mail.ServerName = "localhost";
                mail.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                mail.SslEncryptionMode = SslEncryptionMode.None;
                mail.AuthMode = SMTPAuthMode.None;

                mail.SendEmail("Panel", "panel@example.com", "operator@example.com", "Alarm", "Tank level high", new List<string>());

                Assert.Same(received, await Task.WhenAny(received, Task.Delay(TimeSpan.FromSeconds(10))));
                string data = await received;
                Assert.Contains("From: Panel <panel@example.com>", data);
                Assert.Contains("To: operator@example.com", data);
                Assert.Contains("Subject: Alarm", data);
                Assert.Contains("Tank level high", data);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
