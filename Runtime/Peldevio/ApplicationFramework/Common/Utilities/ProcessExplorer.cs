/*
 * Runs a remote debug and diagnostics channel for the process: settings are read from a
 * colon-separated file when the class is first used, and UDP text commands can then change flags,
 * trigger memory and process reports, or save the settings back. The static constructor loads
 * settings; turning UDPRecieve on starts a background thread that receives datagrams and
 * dispatches them through ProcessUDPMessage. Every reply goes through Send, which returns without
 * sending while Silent is true. Replies go to whatever endpoint sent the last datagram, because
 * receiving and sending share the _recieveEndPoints field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Peldevio.ApplicationFramework.Measurement;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public static class ProcessExplorer
    {
        #region Declerations

        /// <summary>
        /// Command names are matched as prefixes of the trimmed datagram text, so anything after
        /// the name, such as ":args", is allowed.
        /// </summary>
        public const string WaitForAttachDebuggerCommand = "WaitForAttachDebugger";
        public const string HeapSnapshotCommand = "HeapSnapshot";
        public const string SetBoolDebugVariableCommand = "SetBoolDebugVariable";
        public const string UDPSendMemoryDumpCommand = "UDPSendMemoryDump";
        public const string UDPSendGlobalMemoryDumpCommand = "UDPSendGlobalMemoryDump";
        public const string UDPSetStopWatchCFSettingCommand = "UDPSetStopWatchCFSetting";
        public const string SaveSettingsCommand = "SaveSettings";

        /// <summary>
        /// These strings equal the keys that ProcessSetting compares against and SaveSettings
        /// writes.
        /// </summary>
        public const string UDPRecieveProperty = "UDPRecieve";
        public const string UDPRecievePortNumberProperty = "UDPRecievePortNumber";
        public const string SilentProperty = "Silent";

        /// <summary>
        /// One "key:value" line per setting; LoadSettings and SaveSettings use the same format, so
        /// a saved file loads back as the same values.
        /// </summary>
        private const string SettingsFilePath = @"\FlashDrive\ProcessExplorer.config";

        private const string TCPPortNumberSetting = "TCPPortNumber";
        private const string TCPAddressSetting = "TCPAddress";

        /// <summary>
        /// Flag passed to CreateToolhelp32Snapshot together with a process ID when compacting that
        /// process's heaps.
        /// </summary>
        private const uint SnapshotHeapList = 1;
        private const uint SnapshotAll = 15;

        /// <summary>
        /// Starts true, so nothing is sent until a "Silent:false" setting or a command handler
        /// lifts it.
        /// </summary>
        private static bool _silent = true;

        /// <summary>
        /// Unbound client used only for sending replies in Send; the receiving socket is
        /// _udpListener, which is bound to the listen port.
        /// </summary>
        private static readonly UdpClient UDPListener = null;
        private static bool _udpRecieve = false;
        private static UdpClient _udpListener;
        /// <summary>
        /// Receive overwrites this with each datagram's sender, and Send replies to it; before the
        /// first datagram it holds IPAddress.Any with port 0.
        /// </summary>
        private static IPEndPoint _recieveEndPoints = new IPEndPoint(IPAddress.Any, 0);
        private static int _udpRecievePortNumber = 8081;
        private static Thread _udpListenThread;
        private static IPAddress _tcpAddress = IPAddress.Broadcast;
        private static int _tcpPortNumber = 8081;
        /// <summary>
        /// Shared cache that RefreshProcessList clears and refills; ProcessList hands out this same
        /// instance, and CompactProcessHeaps walks whatever it last held.
        /// </summary>
        private static readonly List<ProcessInfo> _processes;

        private static bool _waitForAttachDebugger = false;

        private static bool _boolDebug1 = false;
        private static bool _boolDebug2 = false;
        private static bool _boolDebug3 = false;

        #endregion Declerations

        #region Native Method Declerations

        #region heap

        /// <summary>
        /// Windows CE's coredll export; CompactProcessHeaps calls it with a heap ID from a
        /// Toolhelp32 snapshot and flags 0.
        /// </summary>
        [DllImport("coredll.dll")]
        private static extern uint HeapCompact(IntPtr hHeap, uint dwFlags);

        #endregion heap

        #endregion Native Method Declerations

        #region Construction

        /// <summary>
        /// Runs once before the first use of any member, so settings take effect as soon as
        /// anything touches this class.
        /// </summary>
        static ProcessExplorer()
        {
            if (_processes == null)
            {
                _processes = new List<ProcessInfo>();
            }

            if (UDPListener == null)
            {
                // Must exist before LoadSettings, because the WaitForAttachDebugger and BoolDebug
                // lines call Send while loading.
                UDPListener = new UdpClient();
            }

            // Resetting first and loading second means values in the file override the false
            // defaults.
            ResetDebugVariables();
            LoadSettings();
        }

        /// <summary>
        /// Reads the file line by line and hands each line to ProcessSetting; a missing file leaves
        /// every field at its default.
        /// </summary>
        private static void LoadSettings()
        {
            if (File.Exists(SettingsFilePath))
            {
                StreamReader settingsFile = File.OpenText(SettingsFilePath);

                while (!settingsFile.EndOfStream) 
                {
                    string setting = settingsFile.ReadLine();
                    ProcessSetting(setting);
                }
                settingsFile.Close();
                settingsFile.Dispose();
            }
        }

        private static void ResetDebugVariables()
        {
            WaitForAttachDebugger = false;
            BoolDebug1 = false;
            BoolDebug2 = false;
            BoolDebug3 = false;
        }


        /// <summary>
        /// Each line must split on ':' into exactly two parts, e.g. "UDPRecievePortNumber:9000"
        /// gives ["UDPRecievePortNumber","9000"] and sets the port to 9000. Keys are matched
        /// exactly and case-sensitively, except that BoolDebug keys are trimmed first. Values go
        /// through bool.Parse, int.Parse or IPAddress.Parse, which throw FormatException on text
        /// they cannot parse.
        /// </summary>
        private static void ProcessSetting(string setting)
        {
            if (string.IsNullOrEmpty(setting))
            {
                return;
            }

            string[] parts = setting.Split(':');

            // An IPv6 TCPAddress contains colons, so its line splits into more than two parts and
            // is skipped here.
            if (parts.Length != 2)
            {
                return;
            }

            if (parts[0] == "Silent")
            {
                Silent = bool.Parse(parts[1]);
                return;
            }

            if (parts[0] == "UDPRecieve")
            {
                // Setting true through the property starts the listener thread during loading.
                // That thread reads UDPRecievePortNumber when it runs, so a port line later in the
                // file may or may not be picked up first.
                UDPRecieve = bool.Parse(parts[1]);
                return;
            }

            if (parts[0] == "UDPRecievePortNumber")
            {
                UDPRecievePortNumber = int.Parse(parts[1]);
                return;
            }
            
            if (parts[0] == "TCPAddress")
            {
                TCPAddress = IPAddress.Parse(parts[1]);
                return;
            }
            
            if (parts[0] == "TCPPortNumber")
            {
                TCPPortNumber = int.Parse(parts[1]);
                return;
            }

            if (parts[0] == "WaitForAttachDebugger")
            {
                WaitForAttachDebugger = bool.Parse(parts[1]);
                // Whether this reply goes out depends on the Silent value at this point, i.e.
                // whether a Silent line came earlier in the file.
                Send("WaitForAttachDebugger:" + WaitForAttachDebugger.ToString());
                return;
            }

            if (parts[0].Trim().StartsWith("BoolDebug"))
            {
                SetBoolDebugVariable(parts);
            }
        }


        /// <summary>
        /// Writes all nine settings in the key:value form that ProcessSetting reads back. Booleans
        /// are lowercased, e.g. "Silent:true", and bool.Parse accepts that casing. TCPAddress is
        /// written with IPAddress.ToString.
        /// </summary>
        private static void SaveSettings()
        {
            if (File.Exists(SettingsFilePath))
            {
                File.Delete(SettingsFilePath);
            }

            List<string> settings = new List<string>();
            settings.Add(string.Format("{0}:{1}", "Silent", Silent.ToString().ToLower()));
            settings.Add(string.Format("{0}:{1}", "UDPRecieve", UDPRecieve.ToString().ToLower()));
            settings.Add(string.Format("{0}:{1}", "UDPRecievePortNumber", UDPRecievePortNumber));
            settings.Add(string.Format("{0}:{1}", "TCPAddress", TCPAddress));
            settings.Add(string.Format("{0}:{1}", "TCPPortNumber", TCPPortNumber));
            settings.Add(string.Format("{0}:{1}", "WaitForAttachDebugger", WaitForAttachDebugger.ToString().ToLower()));
            settings.Add(string.Format("{0}:{1}", "BoolDebug1", BoolDebug1.ToString().ToLower()));
            settings.Add(string.Format("{0}:{1}", "BoolDebug2", BoolDebug2.ToString().ToLower()));
            settings.Add(string.Format("{0}:{1}", "BoolDebug3", BoolDebug3.ToString().ToLower()));
            
            StreamWriter settingsFileStream = File.CreateText(SettingsFilePath);
            foreach (string setting in settings)
            {
                settingsFileStream.WriteLine(setting);
            }
            settingsFileStream.Close();
            settingsFileStream.Dispose();
        }
        
        #endregion Construction

        #region Properties
        
        /// <summary>
        /// Turns listening UDP commands on and off.
        /// </summary>                
        public static bool UDPRecieve
        {
            get
            {
                return _udpRecieve;
            }
            set
            {
                // Ignoring repeated true assignments avoids starting a second listener thread that
                // would try to bind the same port.
                if (_udpRecieve == value)
                {
                    return;
                }

                _udpRecieve = value;
       
                // Setting false only clears the flag; the receive loop checks it between
                // datagrams, so the thread exits after the next datagram arrives.
                if (value) 
                {
                    ListenUDP();
                }
            }
        }

        /// <summary>
        /// Port number for sending and recieving UDP messages.
        /// </summary>                
        public static int UDPRecievePortNumber
        {
            get
            {
                return _udpRecievePortNumber;
            }
            set
            {
                _udpRecievePortNumber = value;
            }
        }
        
        /// <summary>
        /// Private alias over _recieveEndPoints, the endpoint Send replies to.
        /// </summary>
        private static IPEndPoint _recieveEndPoint
        {
            get 
            {
                return _recieveEndPoints;
            }
            set
            {
                _recieveEndPoints = value;
            }
        }

        /// <summary>
        /// The IP address to send TCP messages out on.
        /// </summary>                
        public static IPAddress TCPAddress
        {
            get
            {
                return _tcpAddress;
            }
            set
            {
                _tcpAddress = value;
            }
        }

        /// <summary>
        /// Port number for sending TCP messages.
        /// </summary>                
        public static int TCPPortNumber
        {
            get
            {
                return _tcpPortNumber;
            }
            set
            {
                _tcpPortNumber = value;
            }
        }

        /// <summary>
        /// Turn UDP/TCP debug out on or off.
        /// </summary>                
        public static bool Silent
        {
            get
            {
                return _silent;
            }
            set
            {
                _silent = value;
            }
        }

        /// <summary>
        /// Halts application loaded via exe launcher until this value is true, use once a debugger is attached.
        /// </summary>
        public static bool WaitForAttachDebugger
        {
            get
            {
                return _waitForAttachDebugger;
            }
            set
            {
                _waitForAttachDebugger = value;
            }
        }

        /// <summary>
        /// Debug Bool 1.
        /// </summary>
        public static bool BoolDebug1
        {
            get
            {
                return _boolDebug1;
            }
            set
            {
                _boolDebug1 = value;
            }

        }

        /// <summary>
        /// Debug Bool 2.
        /// </summary>
        public static bool BoolDebug2
        {
            get
            {
                return _boolDebug2;
            }
            set
            {
                _boolDebug2 = value;
            }

        }

        /// <summary>
        /// Debug Bool 3.
        /// </summary>
        public static bool BoolDebug3
        {
            get
            {
                return _boolDebug3;
            }
            set
            {
                _boolDebug3 = value;
            }

        }

        #endregion Properties

        #region UDP Methods

        /// <summary>
        /// Starts a new receiver thread each time UDPRecieve changes from false to true. As a
        /// background thread, it does not keep the process alive on exit.
        /// </summary>
        private static void ListenUDP()
        {
            _udpListenThread = new Thread(new ThreadStart(ListenUDPThreadMethod));           
            
            _udpListenThread.IsBackground = true;
            
            _udpListenThread.Name = "ProcessExplorer.ListenUDP";
            
            _udpListenThread.Start();
        }

        /// <summary>
        /// Binds a UdpClient to UDPRecievePortNumber and loops: each blocking Receive records the
        /// sender in _recieveEndPoints and decodes the bytes as ASCII for ProcessUDPMessage. Any
        /// exception ends the thread, including a bind failure or an exception thrown by a handler.
        /// The report is sent through Send, so it is dropped while Silent is true.
        /// </summary>
        private static void ListenUDPThreadMethod()
        {
            try
            {
                _udpListener = new UdpClient(UDPRecievePortNumber);             

                while (_udpRecieve && _udpListener != null) 
                {
                    // Blocks until a message returns on this socket from a remote host.
                    Byte[] receiveBytes = _udpListener.Receive(ref _recieveEndPoints);

                    string messageRecieved = Encoding.ASCII.GetString(receiveBytes, 0, receiveBytes.Length);

                    ProcessUDPMessage(messageRecieved);
                
                    // Do until udp.Recieve is set to false
                } 
            }
            catch (System.Exception e)
            {
               ProcessExplorer.Send("ProcessExplorer: Failed to start listening for UDP commands \n\rREASON: " + e.Message);
            }

        }

        /// <summary>
        /// Splits on ':' and dispatches on the trimmed message's prefix, checking each command in
        /// turn and stopping at the first match. Argument counts are enforced per command. Commands
        /// that produce reports clear Silent around the call and then restore it, so replies go out
        /// even when the channel is otherwise silent.
        /// </summary>
        private static void ProcessUDPMessage(string messageRecieved)
        {
            if (string.IsNullOrEmpty(messageRecieved))
            {
                return;
            }

            string[] messageParts = messageRecieved.Split(':');

            // "UDPSendGlobalMemoryDump" does not start with "UDPSendMemoryDump", so checking this
            // one first does not capture the global command.
            if (messageRecieved.Trim().StartsWith(UDPSendMemoryDumpCommand)) 
            {
                if (messageParts.Length != 2)
                {
                    return;
                }

                bool s = Silent;
                Silent = false;
                SendMemoryDump(messageParts);
                Silent = s;

                return;
            }

            if (messageRecieved.Trim().StartsWith(SetBoolDebugVariableCommand))
            {
                if (messageParts.Length != 2)
                {
                    return;
                }

                SetBoolDebugVariable(messageParts);

                return;
            }

            if (messageRecieved.Trim().StartsWith(WaitForAttachDebuggerCommand))
            {
                if (messageParts.Length != 2)
                {
                    return;
                }

                // bool.Parse throws on values other than true/false in any casing; that exception
                // escapes to the receive loop's catch and stops listening.
                WaitForAttachDebugger = bool.Parse(messageParts[1]);
                Send("WaitForAttachDebugger:" + WaitForAttachDebugger.ToString());

                return;
            }

            if (messageRecieved.Trim().StartsWith(UDPSendGlobalMemoryDumpCommand))
            {
                bool s = Silent;
                Silent = false;
                SendSystemMemoryDump();
                Silent = s;
                return;
            }

            if (messageRecieved.Trim().StartsWith(HeapSnapshotCommand))
            {
                bool s = Silent;
                Silent = false;
                SendMemoryUsage();
                Silent = s;
                return;
            }

            // Needs exactly three parts, e.g. "UDPSetStopWatchCFSetting:PortNumber:9000" gives
            // property "PortNumber" and value "9000". An IPv4 address fits, but an IPv6 address
            // adds parts and is ignored.
            if (messageRecieved.Trim().StartsWith(UDPSetStopWatchCFSettingCommand))
            {
                if (messageParts.Length != 3)
                {
                    return;
                }

                SetStopWatchCFSetting(messageParts[1], messageParts[2]); 
                return;
            }

            // Writes the current values, including any changed by earlier commands, to the
            // settings file.
            if (messageRecieved.Trim().StartsWith(SaveSettingsCommand))
            {
                SaveSettings();
            }
        }
        #endregion UDP Methods

        #region UDP Command Methods

        /// <summary>
        /// The argument in settingPair[1] selects the targets. "all" refreshes heaps for every
        /// process. A name ending in ".exe" is lowercased and looked up by name. Anything else is
        /// converted to a process ID, e.g. "UDPSendMemoryDump:42" gives ID 42. Text that is not a
        /// number makes Convert.ToUInt32 throw, and the empty catch swallows it.
        /// </summary>
        private static void SendMemoryDump(string[] settingPair)
        {
            if (settingPair[1].Trim() == "all") 
            {
                foreach (ProcessInfo process in ProcessInfo.GetProcesses())
                {
                    bool refreshHeaps = true;
                    process.RefreshHeaps(refreshHeaps);
                }
                return;
            }

            if (settingPair[1].Trim().ToLower().EndsWith(".exe")) 
            {
                ProcessInfo process = ProcessInfo.GetProcessByName(settingPair[1].Trim().ToLower());
                if (process != null)
                {
                    process.RefreshHeaps(true);
                }
                return;
            }

            try
            {
                ProcessInfo process = ProcessInfo.GetProcessByID(Convert.ToUInt32(settingPair[1].Trim()));
                if (process != null)
                {
                    process.RefreshHeaps(true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Matches the trimmed first element exactly against the three BoolDebug names, parses the
        /// second element, and echoes the new value through Send. Any other name changes nothing.
        /// </summary>
        private static void SetBoolDebugVariable(string[] settingPair)
        {
            if (settingPair[0].Trim() == "BoolDebug1")
            {
                BoolDebug1 = bool.Parse(settingPair[1]);
                Send("BoolDebug1:" + BoolDebug1.ToString());
                return;
            }

            if (settingPair[0].Trim() == "BoolDebug2")
            {
                BoolDebug2 = bool.Parse(settingPair[1]);
                Send("BoolDebug2:" + BoolDebug2.ToString());
                return;
            }

            if (settingPair[0].Trim() == "BoolDebug3")
            {
                BoolDebug3 = bool.Parse(settingPair[1]);
                Send("BoolDebug3:" + BoolDebug3.ToString());
                return;
            }

        }

        /// <summary>
        /// Sends the system memory report and then the per-process report, each headed by its own
        /// timestamp line.
        /// </summary>
        private static void SendSystemMemoryDump()
        {
            SendMemoryUsage();
            SendProcessDetail();
        }

        /// <summary>
        /// Splits SystemInfo's text on '\r' and strips '\n' so each line becomes its own datagram;
        /// Send adds "\r\n" back to each one.
        /// </summary>
        private static void SendMemoryUsage()
        {
            SystemInfo systemInfo = new SystemInfo();

            string[] lines = systemInfo.ToString().Split('\r');
            ProcessExplorer.Send(String.Format("SysInfo:{0}", DateTime.Now.ToString()));
            foreach (string line in lines)
            {
                ProcessExplorer.Send(line.Trim('\n'));
            }
        }

        /// <summary>
        /// Refreshes the shared process list first, so the report reflects the processes at call
        /// time. Each process then becomes one line of the form exe:id:allocated:used.
        /// </summary>
        private static void SendProcessDetail()
        {
            RefreshProcessList();
            ProcessExplorer.Send(String.Format("ProcInfo:{0}", DateTime.Now.ToString()));


            foreach (ProcessInfo process in _processes)
            {
                ProcessExplorer.Send(String.Format("{0}:{1}:{2}:{3}", process.ProcessExe, process.ProcessID, process.TotalMemoryAllocatedFormatted, process.TotalMemoryUsedFormatted));
            }
        }

        /// <summary>
        /// Matches the property by prefix in the order listed; "ShowScreenTimes" and
        /// "ShowDetailedScreenTimes" have distinct prefixes, so neither branch captures the other.
        /// A property that matches no branch does nothing and sends no reply. The catch reports any
        /// parse failure as an unknown property.
        /// </summary>
        private static void SetStopWatchCFSetting(string property, string valueString)
        {
            try
            {
                if (property.StartsWith("Address"))
                {
                    StopWatchCF.Address = IPAddress.Parse(valueString);
                }
                else if (property.StartsWith("PortNumber"))
                {
                    StopWatchCF.PortNumber = int.Parse(valueString);
                }
                else if (property.StartsWith("ShowProjectStartupTime"))
                {
                    StopWatchCF.ShowProjectStartupTime = bool.Parse(valueString.ToLower());
                }
                else if (property.StartsWith("ShowScreenTimes"))
                {
                    StopWatchCF.ShowScreenTimes = bool.Parse(valueString.ToLower());
                }
                else if (property.StartsWith("ShowDetailedScreenTimes"))
                {
                    StopWatchCF.ShowDetailedScreenTimes= bool.Parse(valueString.ToLower());
                }
                else if (property.StartsWith("Silent"))
                {
                    StopWatchCF.Silent = bool.Parse(valueString.ToLower());
                }
                else if (property.StartsWith("SaveSettings"))
                {
                    StopWatchCF.SaveSettings();
                }
            }
            catch (Exception)
            {
                ProcessExplorer.Send(String.Format("ProcessExplorer: unknown property for StopWatchCF of '{0}'", property));
            }
        }

        #endregion UDP Command Methods

        #region Heap and Process Methods

        /// <summary>
        /// Replaces the cached list's contents in place, so any reference obtained earlier from
        /// ProcessList sees the new processes.
        /// </summary>
        private static void RefreshProcessList()
        {
            _processes.Clear();

            foreach (ProcessInfo process in ProcessInfo.GetProcesses())
            {
                _processes.Add(process);
            }
        }

        /// <summary>
        /// Walks the processes from the last refresh and compacts every heap of each one; if the
        /// list was never refreshed, nothing is compacted. dwSize must be set before
        /// Heap32ListFirst. The heap ID goes through long so it widens into IntPtr. Each snapshot
        /// is closed after its walk, and a process whose snapshot fails is skipped.
        /// </summary>
        private static void CompactProcessHeaps()
        {
            Toolhelp32.HEAPLIST32 hpl = new Toolhelp32.HEAPLIST32();

            foreach (ProcessInfo process in _processes)
            {
                IntPtr toolhelp32Snapshot = Toolhelp32.CreateToolhelp32Snapshot(SnapshotHeapList, process.ProcessID);

                if (toolhelp32Snapshot != Toolhelp32.INVALID_HANDLE_VALUE)
                {
                    hpl = new Toolhelp32.HEAPLIST32();
                    hpl.dwSize = (uint)Marshal.SizeOf(hpl);
                    if (Toolhelp32.Heap32ListFirst(toolhelp32Snapshot, ref hpl))
                    {
                        do
                        {
                            HeapCompact((IntPtr)(long)hpl.th32HeapID, 0);

                        }
                        while (Toolhelp32.Heap32ListNext(toolhelp32Snapshot, ref hpl));
                    }

                    Toolhelp32.CloseToolhelp32Snapshot(toolhelp32Snapshot);
                }
            }
        }

        /// <summary>
        /// Takes one snapshot using the SnapshotAll constant with process ID 0. It walks every heap
        /// list, and for each heap walks its blocks with Heap32First/Heap32Next, adding one
        /// HeapInfo per block. An empty list is returned when the snapshot fails.
        /// </summary>
        private static List<HeapInfo> GetAllHeaps()
        {
            Toolhelp32.HEAPLIST32 hpl = new Toolhelp32.HEAPLIST32();
            List<HeapInfo> heapList = new List<HeapInfo>();

            IntPtr toolhelp32Snapshot = Toolhelp32.CreateToolhelp32Snapshot(SnapshotAll, 0);

            if (toolhelp32Snapshot != Toolhelp32.INVALID_HANDLE_VALUE)
            {
                hpl = new Toolhelp32.HEAPLIST32();
                hpl.dwSize = (uint)Marshal.SizeOf(hpl);
                if (Toolhelp32.Heap32ListFirst(toolhelp32Snapshot, ref hpl))
                {
                    do
                    {
                        // Gets 1st block in the heap
                        Toolhelp32.HEAPENTRY32 he = new Toolhelp32.HEAPENTRY32();
                        // HEAPENTRY32 also needs its size filled in before the first call, just as
                        // HEAPLIST32 does.
                        he.dwSize = (uint)Marshal.SizeOf(he);
                        if (Toolhelp32.Heap32First(toolhelp32Snapshot, ref he, hpl.th32ProcessID, hpl.th32HeapID))
                        {
                            do
                            {
                                HeapInfo heap = new HeapInfo(he);
                                heapList.Add(heap);
                            }
                            while (Toolhelp32.Heap32Next(toolhelp32Snapshot, ref he));
                        }
                    } while (Toolhelp32.Heap32ListNext(toolhelp32Snapshot, ref hpl));
                }
                Toolhelp32.CloseToolhelp32Snapshot(toolhelp32Snapshot);
            }

            return heapList;
        }

        #endregion Heap and Process Methods

        #region Sending

        /// <summary>
        /// Sends a message, using the Address & Port Number settings set in the launching of the process 
        /// </summary>
        /// <param name="message">Message to send</param>
        public static void Send(string message)
        {
            // With Silent true, every message is dropped here; this includes echo replies and
            // error reports.
            if (_silent)
            {
                return;
            }

            // Each message ends in CRLF, so the receiving side can treat each datagram as a line.
            message = message + "\r\n";
            
            byte[] byteData = Encoding.ASCII.GetBytes(message);

            // The reply goes to the last sender recorded by the listener thread. Before any
            // datagram arrives, that is IPAddress.Any with port 0.
            UDPListener.Send(byteData, byteData.Length, _recieveEndPoint);
        }
        #endregion Sending

        #region Public Accessors

        /// <summary>
        /// Every read refreshes and returns the same shared list instance, not a copy.
        /// </summary>
        public static List<ProcessInfo> ProcessList
        {
            get
            {
                RefreshProcessList();
                return _processes;
            }

        }

        public static ProcessInfo GetProcessByName(string name)
        {
            return ProcessInfo.GetProcessByName(name);
        }

        /// <summary>
        /// Builds a new SystemInfo on every read, so each access reflects the values at that time.
        /// </summary>
        public static SystemInfo SystemInfo
        {
            get
            {
                return new SystemInfo();
            }
        }

        /// <summary>
        /// Uses the process list as last refreshed; reading ProcessList first makes it cover the
        /// current processes.
        /// </summary>
        public static void CompactHeaps()
        {
            CompactProcessHeaps();
        }

        #endregion Public Accessors
    }
}
