namespace Peldevio.ApplicationFramework.Measurement
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;

    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Generics;

    /// <summary>
    /// Provides helper for measurement different tasks within Target framework.
    /// </summary>
    [DebuggerStepThrough]
    public static class StopWatchCF
    {
        #region Public members

        public const string ShowScreenTimesProperty = "ShowScreenTimes";
        public const string ShowDetailedScreenTimesProperty = "ShowDetailedScreenTimes";
        public const string ShowToolManagerTimesProperty = "ShowToolManagerTimes";
        public const string ShowInstantiateTimesProperty = "ShowInstantiateTimes";
        public const string ShowProjectStartupTimeProperty = "ShowProjectStartupTime";
        public const string ShowLogThreadTimesProperty = "ShowLogThreadTimes";
        public const string ShowLogThreadDetailsProperty = "ShowLogThreadDetails";
        public const string PortNumberProperty = "PortNumber";
        public const string IPAddressProperty = "IPAddress";
        public const string SilentProperty = "Silent";

        /// <summary>
        /// This enum is used for deciding if watch might send UDP packets with values.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Used for internal flag checking")]
        [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames", Justification = "Correct")]
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flags", Justification = "Correct")] 
        public enum Flags
        {
            /// <summary>
            /// Watch does not care for UDP communication, it sends it always.
            /// </summary>
            Ignore,

            /// <summary>
            /// Watch will send UDP packet only if 'ShowProjectStartupTime' is true.
            /// </summary>
            StartupTime,

            /// <summary>
            /// Watch will send UDP packet only if 'ShowScreenTimes' is true.
            /// </summary>
            ScreenTimes,

            /// <summary>
            /// Watch will send UDP packet only if 'ShowToolManagerTimes' is true.
            /// </summary>
            ToolManager,

            /// <summary>
            /// Watch will send UDP packet only if 'ShowInstantiateTimes' is true.
            /// </summary>
            Instantiate,

            /// <summary>
            /// No measurement context is set.
            /// </summary>
            None,

            /// <summary>
            /// Root component services are being loaded.
            /// </summary>
            ServiceLoading,

            /// <summary>
            /// The tool manager measures its start.
            /// </summary>
            ShowContextTime
        }

        /// <summary>
        /// Current timer value in microseconds.
        /// </summary>
        public static long ElapsedMicroseconds
        {
            get
            {
                return CurrentMicroseconds;
            }
        }
        
        static StopWatchCF()
        {
            deviceHandle = (IntPtr)(-1);
            Silent = true;
            address = IPAddress.Broadcast;
            port = ResourceAccess.GetInt(8);
            udp = new UdpClient();
            startTicks = ElapsedMicroseconds;
            timestamp = new Dictionary<string, long>();
            queue = new List<string>();
            CheckFlag = Flags.Ignore;
            LoadSettings();
        }

        /// <summary>
        /// Saves current StopWatch's configuration for to "Flashdrive/StopWatchCF.config"
        /// Overwrites each time.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Bool to string conversion correspond with .NET")]
        public static void SaveSettings()
        {
            if (File.Exists(Constants.StopWatchConfigPath))
            {
                File.Delete(Constants.StopWatchConfigPath);
            }

            List<string> result = new List<string>();
            foreach (KeyValuePair<string, string> kvp in GetSettingsInDictionary())
            {
                result.Add(StringExtensions.InvariantFormat("{0}:{1}", kvp.Key, kvp.Value));
            }

            using (StreamWriter file = File.CreateText(Constants.StopWatchConfigPath))
            { 
                foreach (string value in result)
                {
                    file.WriteLine(value);
                }
            }
        }

        /// <summary>
        /// Sends message as UDP packet to the configured address and port.
        /// </summary>
        /// <param name="message">Whatever message to be sent</param>
        public static void Send(string message)
        {
            if (Silent)
            {
                return;
            }

            // Adds new line at end of message - easy to check with eg. Hercules
            message += "\r\n";

            IPEndPoint remoteClient;
            byte[] data;

            remoteClient = new IPEndPoint(Address, PortNumber);

            data = Encoding.ASCII.GetBytes(message);

            udp.Send(data, data.Length, remoteClient);
        }

        /// <summary>
        /// Gets current method timestamps in dictionary.
        /// </summary>
        public static Dictionary<string, long> Timestamp 
        {
            get
            {
                return timestamp;
            }
        }

        /// <summary>
        /// Sets timestamp to current method in dictionary.
        /// </summary>
        public static void SetTimestamp(string key)
        {
            long now = ElapsedMicroseconds;
            timestamp[key] = now;
        }

        /// <summary>
        /// Sets timestamp to current method in dictionary, using key created by underlined string values in array.
        /// </summary>
        public static void SetTimestamp(params string[] args)
        {
            SetTimestamp(CheckFlag, args);
        }

        /// <summary>
        /// Sets timestamp to current method in dictionary with given flag, using key created by underlined string values in array.
        /// </summary>
        /// <param name="flagToCheck">Flag to be check before given method timestamp.</param>
        /// <param name="args">Array of strings that will build a key.</param>
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "flag", Justification = "EnumFlag is the most suitable in this case")]
        public static void SetTimestamp(Flags flagToCheck, params string[] args)
        {
            string key = ConcatenateParams(args);
            if (IsFlagDisabled(flagToCheck))
            {
                if (!queue.Contains(key))
                {
                    queue.Add(key);
                }
                return;
            }

            // Default behaviour
            long now = ElapsedMicroseconds;
            timestamp[key] = now;
        }

        /// <summary>
        /// Builds and sends UDP string containing key and timestamp value in microseconds now.
        /// </summary>
        /// <param name="key">Timestamp's key.</param>
        public static void ReportTimestamp(string key)
        {
            ReportTimestamp(false, key);
        }

        /// <summary>
        /// Builds and sends UDP string containing key and timestamp value in microseconds now.
        /// May contains Date and Time of timestamp logging.
        /// </summary>
        /// <param name="args">Array of strings that will build a key.</param>
        public static void ReportTimestamp(params string[] args)
        {
            ReportTimestamp(false, ConcatenateParams(args));
        }

        /// <summary>
        /// Builds and sends UDP string containing key and timestamp value in microseconds now.
        /// </summary>
        /// <param name="addDateTime">Determines whether to add DateTime to beginning</param>
        /// <param name="args">Array of strings that will build a key.</param>
        public static void ReportTimestamp(bool addDateTime, params string[] args)
        {
            ReportTimestamp(addDateTime, ConcatenateParams(args));
        }

        /// <summary>
        /// Builds and sends UDP string containing key and timestamp value in microseconds now.
        /// May contains Date and Time of timestamp logging.
        /// </summary>
        /// <param name="addDateTime">Determines whether to add DateTime to beginning</param>
        /// <param name="key">Timestamp's key.</param>
        public static void ReportTimestamp(bool addDateTime, string key)
        {
            string value;
            string unit;

            long now = ElapsedMicroseconds;

            if (!timestamp.ContainsKey(key))
            {
                // key is not in dictionary
                if (queue.Contains(key))
                {
                    queue.Remove(key);
                    return;
                }

                Send(StringExtensions.InvariantFormat("{0}:", key));
                return;
            }

            long before = timestamp[key];
            long measured = now - before;

            if (measured == 0 || measured / 1000 < 1)
            {
                value = measured.ToString(CultureInfo.InvariantCulture);
                unit = "< 1ms";
            }
            else if (measured / 1000000 < 1)
            {
                // <s
                long measuredMs = measured / 1000;
                value = measuredMs.ToString(CultureInfo.InvariantCulture);
                unit = "ms";
            }
            else if (measured / 1000000 / 60 < 1)
            {
                // <min
                double ds = measured / 1000;
                int s = (int)Math.Floor(ds / 1000 % 60);
                int ms = (int)Math.Floor(ds - s * 1000);
                value = StringExtensions.InvariantFormat("{0}.{1}", s.ToString("D2", CultureInfo.InvariantCulture), ms.ToString("D3", CultureInfo.InvariantCulture));
                unit = "s";
            }
            else
            {
                // >min
                double ds = measured / 1000;
                int min = (int)Math.Floor(ds / 1000 / 60);
                int s = (int)Math.Floor(ds / 1000 % 60);
                int ms = (int)Math.Floor(ds % 1000);
                value = StringExtensions.InvariantFormat("{0}.{1}.{2}", min.ToString("D2", CultureInfo.InvariantCulture), s.ToString("D2", CultureInfo.InvariantCulture), ms.ToString("D3", CultureInfo.InvariantCulture));
                unit = "min";
            }

            // Builds message string 
            if (addDateTime)
            {
                Send(StringExtensions.InvariantFormat("{0}: {1}: {2} {3}", DateTime.Now, key, value, unit));
                return;
            }

            Send(StringExtensions.InvariantFormat("{0}: {1} {2}", key, value, unit));
        }

        /// <summary>
        /// Removes key from dictionary if key is in dictionary.
        /// </summary>
        /// <param name="key">Timestamp's key.</param>
        public static void RemoveTimestamp(string key)
        {
            if (timestamp.ContainsKey(key))
            {
                timestamp.Remove(key);
            }
        }

        /// <summary>
        /// Removes the timestamp whose key is built from the array of strings, if it is in dictionary.
        /// </summary>
        /// <param name="args">Array of strings that will build a key.</param>
        public static void RemoveTimestamp(params string[] args)
        {
            RemoveTimestamp(ConcatenateParams(args));
        }

        /// <summary>
        /// Reports timestamp and in next step if key is in dictionary timestamp will be removed.
        /// </summary>
        /// <param name="key">Timestamp's key.</param>
        public static void ReportAndRemoveTimestamp(string key)
        {
            ReportTimestamp(key);
            RemoveTimestamp(key);
        }

        /// <summary>
        /// Reports timestamp and in next step if key is in dictionary timestamp will be removed.
        /// </summary>
        /// <param name="args">Array of strings that will build a key.</param>
        public static void ReportAndRemoveTimestamp(params string[] args)
        {
            string key = ConcatenateParams(args);
            ReportTimestamp(false, key);
            RemoveTimestamp(key);
        }

        /// <summary>
        /// Reports timestamp and in next step if key is in dictionary timestamp will be removed.
        /// </summary>
        /// <param name="addDateTime">Determines whether to add DateTime to beginning</param>
        /// <param name="key">Timestamp's key.</param>
        public static void ReportAndRemoveTimestamp(bool addDateTime, string key)
        {
            ReportTimestamp(addDateTime, key);
            RemoveTimestamp(key);
        }

        /// <summary>
        /// Reports timestamp and in next step if key is in dictionary timestamp will be removed.
        /// </summary>
        /// <param name="addDateTime">Determines whether to add DateTime to beginning</param>
        /// <param name="args">Array of strings that will build a key.</param>
        public static void ReportAndRemoveTimestamp(bool addDateTime, params string[] args)
        {
            string key = ConcatenateParams(args);
            ReportTimestamp(addDateTime, key);
            RemoveTimestamp(key);
        }

        /// <summary>
        /// Compacts a heaps in memory - for regular system run, for test where heap must be compact :)
        /// </summary>
        public static void CompactHeaps()
        {
            NativeMethods.CompactAllHeaps();
        }

        /// <summary>
        /// Gets or sets the address UDP packets are sent to.
        /// </summary>
        public static IPAddress Address
        {
            get
            {
                return address;
            }

            set
            {
                address = value;
            }
        }

        /// <summary>
        /// Gets or sets currently working port number.
        /// </summary>
        public static int PortNumber
        {
            get
            {
                return port;
            }

            set
            {
                port = value;
            }
        }

        /// <summary>
        /// Gets or sets whether timestamp packed with UDP is sent to remote client
        /// </summary>
        public static bool Silent { get; set; }

        /// <summary>
        /// Gets or sets a show project startup time flag that is used by StopWatch.Send();
        /// </summary>
        public static bool ShowProjectStartupTime { get; set; }

        /// <summary>
        /// Gets or sets a show tool manager time flag that is used by StopWatch.Send();
        /// </summary>
        public static bool ShowToolManagerTimes { get; set; }

        /// <summary>
        /// Gets or sets a show screen time flag that is used by StopWatch.Send();
        /// </summary>
        public static bool ShowScreenTimes { get; set; }

        /// <summary>
        /// Gets or sets a show detailed screen time flag that is used by StopWatch.Send();
        /// </summary>
        public static bool ShowDetailedScreenTimes { get; set; }

        /// <summary>
        /// Gets or sets a show instantiate time flag that is used by StopWatch.Send();
        /// </summary>
        public static bool ShowInstantiateTimes { get; set; }

        /// <summary>
        /// Gets or sets a show log thread packet flag that is used in log thread and excluded to block from generall check functions. Will log only time thread was run.
        /// </summary>
        public static bool ShowLogThreadTimes { get; set; }

        /// <summary>
        /// Gets or sets a show log thread details packet flag that is used in log thread and excluded to block from generall check functions. Will log each time log event was processed.
        /// </summary>
        public static bool ShowLogThreadDetails { get; set; }

        /// <summary>
        /// Gets or sets current CheckFlag - default behaviour is sending all UDP packets.
        /// If it is changed, then stop watch will send only UDP packet holding mark from choosed category
        ///</summary>
        /// <seealso cref="Flags"/>
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flag", Justification = "'StopWatchCF.Flag' is the most suitable")]
        public static Flags CheckFlag { get; set; }
        #endregion

        #region Private members

        private const double TicksPerMicrosecond = 3.25;

        private const string ConfigFilePath = "\\FlashDrive\\StopWatchCF.config";

        [SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources")]
        private static IntPtr deviceHandle;

        private static readonly UdpClient udp;

        private static readonly long startTicks;

        private static readonly Dictionary<string, long> timestamp;

        private static readonly List<string> queue;

        private static IPAddress address;

        private static int port;
        
        private static IntPtr PerformanceDevice
        {
            get
            {
                if (deviceHandle == (IntPtr)(-1))
                {
                    deviceHandle = NativeMethods.CreateFile(Constants.DllKernelPerf, (uint)ResourceAccess.GetInt(10), 0, 0, 3, 0, 0);
                }

                return deviceHandle;
            }
        }

        private static long CurrentMicroseconds
        {
            get
            {
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    return 0;
                }

                if (PerformanceDevice == (IntPtr)(-1))
                {
                    return NativeMethods.GetTickCount() * 1000;
                }

                long ticks = 0;
                int bytesReturned = 0;
                NativeMethods.DeviceIoControl(PerformanceDevice, (uint)ResourceAccess.GetInt(11), IntPtr.Zero, 0, ref ticks, 4, ref bytesReturned, IntPtr.Zero);
                return (long)(ticks / TicksPerMicrosecond);
            }
        }

        /// <summary>
        /// Reads the configuration file, if present, line by line.
        /// </summary>
        private static void LoadSettings()
        {
            if (File.Exists(Constants.StopWatchConfigPath))
            {
                using (StreamReader file = File.OpenText(Constants.StopWatchConfigPath))
                {
                    while (!file.EndOfStream)
                    {
                        ParseLine(file.ReadLine());
                    }
                }
            }
        }

        /// <summary>
        /// Processes each line and its parameters respectively.
        /// </summary>
        /// <param name="line">Each line in configuration file</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "All exceptions are expected")]
        private static void ParseLine(string line)
        {
            if (string.IsNullOrEmpty(line))
            {
                return;
            }

            string[] values = line.Split(new[] { Constants.StopWatchConfigDelimiter });
            if (values.Length != 2)
            {
                return;
            }

            try
            {
                if (values[0] == Constants.StopWatchConfigSilent)
                {
                    Silent = bool.Parse(values[1]);
                }

                if (values[0] == Constants.StopWatchConfigAddress)
                {
                    Address = IPAddress.Parse(values[1]);
                }

                if (values[0] == Constants.StopWatchConfigPortNumber)
                {
                    PortNumber = int.Parse(values[1], CultureInfo.InvariantCulture);
                }

                if (values[0] == Constants.StopWatchConfigShowProjectStartup)
                {
                    ShowProjectStartupTime = bool.Parse(values[1]);
                }

                if (values[0] == Constants.StopWatchConfigShowToolManager)
                {
                    ShowToolManagerTimes = bool.Parse(values[1]);
                }

                if (values[0] == Constants.StopWatchConfigShowScreen)
                {
                    ShowScreenTimes = bool.Parse(values[1]);
                }

                if (values[0] == Constants.StopWatchConfigShowDetailedScreen)
                {
                    ShowDetailedScreenTimes = bool.Parse(values[1]);
                }

                if (values[0] == Constants.StopWatchConfigShowInstantiate)
                {
                    ShowInstantiateTimes = bool.Parse(values[1]);
                }

                if (values[0] == Constants.StopWatchConfigShowLogThread)
                {
                    ShowLogThreadTimes = bool.Parse(values[1]);
                }

                if (values[0] == Constants.StopWatchConfigShowLogThreadDetails)
                {
                    ShowLogThreadDetails = bool.Parse(values[1]);
                }
            }
            catch (Exception)
            {
                // Configuration file is corrupted - error will be see in debug > switch breakpoint on (all exceptions)
            }
        }

        /// <summary>
        /// Collects all tweakable settings in dictionary.
        /// </summary>
        /// <returns>Dictionary holding all settings</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Bool to string conversion correspond with .NET")]
        private static Dictionary<string, string> GetSettingsInDictionary()
        {
            Dictionary<string, string> result = new Dictionary<string, string>
            {
                { Constants.StopWatchConfigSilent, Silent.ToString().ToLower(CultureInfo.InvariantCulture) },
                { Constants.StopWatchConfigAddress, Address.ToString() },
                { Constants.StopWatchConfigPortNumber, PortNumber.ToString(CultureInfo.InvariantCulture) },
                { Constants.StopWatchConfigShowProjectStartup, ShowProjectStartupTime.ToString().ToLower(CultureInfo.InvariantCulture) },
                { Constants.StopWatchConfigShowToolManager, ShowToolManagerTimes.ToString().ToLower(CultureInfo.InvariantCulture) },
                { Constants.StopWatchConfigShowScreen, ShowScreenTimes.ToString().ToLower(CultureInfo.InvariantCulture) },
                { Constants.StopWatchConfigShowDetailedScreen, ShowDetailedScreenTimes.ToString().ToLower(CultureInfo.InvariantCulture) },
                { Constants.StopWatchConfigShowInstantiate, ShowInstantiateTimes.ToString().ToLower(CultureInfo.InvariantCulture) }
            };
            return result;
        }

        private static bool IsFlagDisabled(Flags flagToCheckAgainst)
        {
            switch (flagToCheckAgainst)
            {
                case Flags.Ignore:
                    return false;

                case Flags.StartupTime:
                    return ShowProjectStartupTime == false;

                case Flags.ScreenTimes:
                    return ShowScreenTimes == false;

                case Flags.ToolManager:
                    return ShowToolManagerTimes == false;

                case Flags.Instantiate:
                    return ShowInstantiateTimes == false;

                default:
                    return false;
            }
        }

        private static string ConcatenateParams(params string[] args)
        {
            string result = string.Empty;
            for (int i = 0; i < args.Length; i++)
            {
                result = result + args[i] + ".";
            }

            return result;
        }
        #endregion
    }
}
