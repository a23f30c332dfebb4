using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using log4net;
using CommunicationServer.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Transfer.Interfaces;

namespace Peldevio.ApplicationFramework.Transfer
{
    public class UdpSocketClient : IUdpClientService
    {
        private static readonly ILog m_Log = LogManager.GetLogger(typeof(UdpSocketClient));
        private UdpClient m_UdpListener;
        private Thread m_Thread;

        /// <summary>
        /// True whenever no receive loop should run: at construction and after Close. Open sets it
        /// false.
        /// </summary>
        protected virtual bool StopThread { get; set; }

        public event EventHandler ConnectedTerminalReply;

        public UdpSocketClient()
        {
            StopThread = true;
            IsOpen = false;
        }

        private void Execute()
        {
            try
            {
                // The loop checks the flag and the listener only between datagrams. A Receive that
                // is blocked when Close closes the socket throws, and that exception is caught
                // below.
                while (!StopThread && m_UdpListener != null)
                {
                    // Receive overwrites ep with the sender's endpoint. Only the text is passed
                    // on, not the sender.
                    var ep = new IPEndPoint(IPAddress.Any, 9999);
                    var bytes = m_UdpListener.Receive(ref ep);
                    // ASCII decoding yields exactly one char per byte, so a char index in reply is
                    // also a byte offset into bytes.
                    string reply = Encoding.ASCII.GetString(bytes, 0, bytes.Length);
                    // determine whether this is an answer about connected terminlas, or another messages
                    int unicodeStartIndex = reply.IndexOf(UnicodeSeparator);
                    // Example: the bytes of "a;unicode;" (10 bytes) followed by "é" in UTF-16 (2
                    // bytes). IndexOf gives 1, plus 9 gives 10, so bytes 0–9 are read as ASCII and
                    // bytes 10–11 as UTF-16, which yields "a;unicode;é".
                    if (unicodeStartIndex >= 0)
                    {
                        // there is an optional unicode part
                        unicodeStartIndex += UnicodeSeparator.Length;
                        reply = Encoding.ASCII.GetString(bytes, 0, unicodeStartIndex);
                        reply += Encoding.Unicode.GetString(bytes, unicodeStartIndex, bytes.Length - unicodeStartIndex);
                    }
                    // Raised on the receive thread, so handlers do not run on the UI thread.
                    OnConnectedTerminalReply(new ObjectEventArgs(reply));
                }

            }
            catch (Exception ex)
            {
                // Any exception ends the loop and the thread. It is logged at Debug level and not
                // rethrown.
                m_Log.Debug("Handled exception in UdpListener Execute", ex);
            }
        }

        public virtual void OnConnectedTerminalReply(ObjectEventArgs ea)
        {
            if (ConnectedTerminalReply != null)
            {
                // The sender is always null; the reply string travels in the ObjectEventArgs.
                ConnectedTerminalReply(null, ea);

            }
        }

        private void BroadcastMessage(Byte[] bytes)
        {
            var broadCastAddresses = BroadCastAddresses;
            int broadCastPort = 9999;
            try
            {
                // Sends to each address in turn. An exception, such as an address string that
                // cannot be parsed, skips the remaining addresses and is only logged.
                foreach (var broadAdress in broadCastAddresses)
                {
                    var iep = new IPEndPoint(IPAddress.Parse(broadAdress), broadCastPort);
                    m_UdpListener.Send(bytes, bytes.Length, iep);
                }
            }
            catch (Exception ex)
            {
                m_Log.Warn("Handled exception in BroadcastMessage", ex);
            }
        }

        private string[] BroadCastAddresses
        {
            get
            {
                // for windows xp the receive method of UdpClient does not work (it always receives the message sent by sendmessage
                if (IsVista)
                {
                    // Each subnet broadcast address is converted to a dotted string here and
                    // parsed back to an IPAddress in BroadcastMessage.
                    var addresses = new List<string>();
                    var broadCastAddresses = SubnetBroadcastAddresses;
                    foreach (var broadcastAddress in broadCastAddresses)
                    {
                        addresses.Add(broadcastAddress.ToString());
                    }
					return addresses.ToArray();
                }
                return new[] {"255.255.255.255"};
            }
        }
        
        private IPAddress[] SubnetBroadcastAddresses
		{
			get
			{
                var addresses = new List<IPAddress>();
                var adapters = NetworkInterface.GetAllNetworkInterfaces();
                foreach (var nic in adapters)
                {
                    // Loopback, down, receive-only and non-IPv4 adapters are skipped. Each
                    // remaining unicast address can add one entry, and IPv6 addresses add none.
                    if (IsNetworkInterfaceSupported(nic))
                    {
                        var unicastAddresses = nic.GetIPProperties().UnicastAddresses;
                        foreach (var addr in unicastAddresses)
                        {
                            var broadCast = GetSubNetBroadCastAddress(addr.Address, addr.IPv4Mask);
                            if (broadCast != null)
                            {
                                addresses.Add(broadCast);
                            }
                        }
                    }
                }
                return addresses.ToArray();
			}
		}

        private bool IsNetworkInterfaceSupported(NetworkInterface networkInterface)
        {
            if(networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback)
            {
                return false;
            }
            if(networkInterface.OperationalStatus != OperationalStatus.Up)
            {
                return false;
            }
            if(networkInterface.IsReceiveOnly)
            {
                return false;
            }
            if(networkInterface.Supports(NetworkInterfaceComponent.IPv4) == false)
            {
                return false;
            }
            return true;
        }

        private IPAddress GetSubNetBroadCastAddress(IPAddress address, IPAddress mask)
        {
            // Returns null for a non-IPv4 address or a missing mask, so the caller adds nothing
            // for that address.
            if(address == null || address.AddressFamily != AddressFamily.InterNetwork || mask == null)
            {
                   return null;
            }
            try
            {
                var addressBytes = address.GetAddressBytes();
                var maskBytes = mask.GetAddressBytes();
                var broadcaBytes = new byte[maskBytes.GetLength(0)];
                int i = 0;
                foreach (var b in maskBytes)
                {
                    broadcaBytes[i] = (byte) (b ^ 0xff | addressBytes[i]);
                    i++;
                }
                var subnetBroadcastAddress = new IPAddress(broadcaBytes);
                return subnetBroadcastAddress;
            }
            catch (Exception)
            { }
            return null;
        }

        private bool IsVista
        {
            get
            {
                // Passes for any OS major version of 6 or above, including later releases.
                return Environment.OSVersion.Version.Major >= 6;
            }
        }

        private void SendMessage(Byte[] bytes, string IpAddress)
        {
            int broadCastPort = 9999;
            try
            {
                // Requires Open, because m_UdpListener is null before it and after Close. A null
                // or unparseable address is dropped silently, while other send errors reach the
                // caller.
                var iep = new IPEndPoint(IPAddress.Parse(IpAddress), broadCastPort);
                m_UdpListener.Send(bytes, bytes.Length, iep);
            }
            catch (ArgumentNullException)
            { }
            catch (FormatException)
            { }
        }

        private void RequestConnectedTerminals()
        {
            const string command = "request=getip";
                // should be decoded in external .net CF - one caller is dwnloader
            BroadcastMessage(Encoding.ASCII.GetBytes(command));
        }

        private void BroadcastCommand(string command)
        {
            // Null or empty commands are ignored instead of being broadcast as empty datagrams.
            if (!string.IsNullOrEmpty(command))
            {
                BroadcastMessage(Encoding.ASCII.GetBytes(command));
            }
        }

        private void SendCommand(string command, string IpAddress)
        {
            SendMessage(Encoding.ASCII.GetBytes(command), IpAddress);
        }
		
        private const string UnicodeSeparator = ";unicode;";
        
        private void SendUnicodeCommand(string asciiPart, string unicodePart, string IpAddress)
        {
            // Layout: the ASCII part, then ";unicode;", then the UTF-16 little-endian bytes of
            // unicodePart with no byte order mark. This matches the split that Execute performs.
            var asciiString = asciiPart + UnicodeSeparator;
            var ascii = Encoding.ASCII.GetBytes(asciiString);
            var unicode = Encoding.Unicode.GetBytes(unicodePart);
            var fullMessage = new byte[ascii.Length + unicode.Length];
            Buffer.BlockCopy(ascii, 0, fullMessage, 0, ascii.Length);
            Buffer.BlockCopy(unicode, 0, fullMessage, ascii.Length, unicode.Length);
            SendMessage(fullMessage, IpAddress);
        }

        protected virtual void Open()
        {
            if (IsOpen)
            {
                return;
            }

            // Throws SocketException if the port cannot be bound. IsOpen is set only after the
            // bind succeeds, so a failed Open can be retried.
            m_UdpListener = new UdpClient(9999); // other times than in c tests .. one time it did not work to create more!
            IsOpen = true;

            m_UdpListener.EnableBroadcast = true;
            // Cleared before the thread starts; otherwise Execute would exit at once.
            StopThread = false;
            ThreadStart ts = Execute;
            m_Thread = new Thread(ts);
            m_Thread.Name = "UdpRecieveThread";
            m_Thread.IsBackground = true;
            m_Thread.Start();
        }

        protected virtual void Close()
        {
            StopThread = true;
            // The thread is not joined. It ends when closing the socket below makes its pending
            // Receive throw.
            if (m_Thread != null && m_Thread.IsAlive)
            {
                m_Thread = null;
            }
            if (m_UdpListener != null)
            {
                m_UdpListener.Close();
                m_UdpListener = null;
            }
            // Reset so that a later Open creates a fresh socket and thread.
            IsOpen = false;
        }

        protected virtual bool IsOpen { get; private set; }

        private void SendDateTime(string IpAddress, DateTime dateTime)
        {
            // Fields are not zero-padded: a time of 9:05:07 gives hour=9;minute=5;second=7.
            string replyTime =
                string.Format("request=setdatetime;year={0};month={1};day={2};hour={3};minute={4};second={5}",
                              dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute,
                              dateTime.Second);
            SendCommand(replyTime, IpAddress);
            Thread.Sleep(100); // give reciever a time to set clock (needed inc even when first setting and then sending project)
        }

        #region IUdpClientService Members

        void IUdpClientService.RequestConnectedTerminals()
        {
            RequestConnectedTerminals();
        }

        event EventHandler IUdpClientService.ConnectedTerminalReply
        {
            // Forwards to the public event, so subscribers added through either form share one
            // invocation list.
            add { ConnectedTerminalReply += value; }
            remove { ConnectedTerminalReply -= value; }
        }

        void IUdpClientService.BroadcastCommand(string command)
        {
            BroadcastCommand(command);
        }

        void IUdpClientService.SendDateTime(string IpAddress, DateTime dateTime)
        {
            SendDateTime(IpAddress, dateTime);
        }

        void IUdpClientService.SendCloseProject(string IpAddress)
        {
            SendCommand("request=downloadproject", IpAddress);
        }

        void IUdpClientService.SendStartProject(string IpAddress, string path)
        {
            string startProjectRequest = "request=startproject;project=";
            startProjectRequest += path;
            SendCommand(startProjectRequest, IpAddress);
        }

        void IUdpClientService.SendStartProjectUnicode(string IpAddress, string path)
        {
            string startProjectRequest = "request=startproject;project=";
            startProjectRequest += path;
            // With an empty ASCII part, the datagram is ";unicode;" followed by the whole request
            // in UTF-16.
            SendUnicodeCommand(string.Empty, startProjectRequest, IpAddress);
        }

        void IUdpClientService.SendIsUnicodeProjectNameSupported(String IpAddress)
        {
            var command = "request=isunicodesupported";
            SendCommand(command, IpAddress);
        }

        void IUdpClientService.SendRebootTerminal(String IpAddress, bool startProject)
        {
            // A bool formats as True or False, for example startProjectAfterReboot=True.
            var command = string.Format("request=rebootterminal;startProjectAfterReboot={0}", startProject);
            SendCommand(command, IpAddress);
        }

        void IUdpClientService.SendIMEFontFileName(string IpAddress, string fontFileName)
        {
            // A null name is sent as an empty filename value instead of causing a failure.
            if (fontFileName == null)
            {
                fontFileName = string.Empty;
            }
            string startProjectRequest = "request=setimefontfile;filename=";
            startProjectRequest += fontFileName;
            SendCommand(startProjectRequest, IpAddress);
        }

        void IUdpClientService.Open()
        {
            Open();
        }

        void IUdpClientService.Close()
        {
            Close();
        }

        void IUdpClientService.SendCommand(string command, string IpAddress)
        {
            SendCommand(command, IpAddress);
        }

        bool IUdpClientService.IsOpen
        {
            get { return IsOpen; }
        }

        #endregion
    }
}
