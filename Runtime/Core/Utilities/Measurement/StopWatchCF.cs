using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Core.Utilities.Private.Native;
using Syrario.BigIron.IDS.Common.Properties;

namespace Core.Utilities.Measurement
{
	/// <summary>
	/// .Net compatible version of the <see cref="StopWatch"/> class.
	/// </summary>
	[DebuggerStepThrough]
	static class StopWatchCF
	{
		#region Enumerators
		/// <summary>
		/// This specifies where this function was called so it can determine if it should be ignored or not
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible"), SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames"), SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flags")]
		public enum Flags
		{
			/// <summary>
			/// Always ignore calls
			/// </summary>
			Ignore,
			/// <summary>
			/// Project Startup Time
			/// </summary>
			StartupTime,
			/// <summary>
			/// Screen Times
			/// </summary>
			ScreenTimes,
			/// <summary>
			/// Tool Manager Times
			/// </summary>
			ToolManager,
			/// <summary>
			/// Instantiate Times
			/// </summary>
			Instantiate,
		}
		#endregion

		#region Fields
		private const double ClockSpeed = 3.25;
		public const string ShowScreenTimesProperty = "ShowScreenTimes";
		public const string ShowDetailedScreenTimesProperty = "ShowDetailedScreenTimes";
		public const string ShowToolManagerTimesProperty = "ShowToolManagerTimes";
		public const string ShowInstantiateTimesProperty = "ShowInstantiateTimes";
		public const string ShowProjectStartupTimeProperty = "ShowProjectStartupTime";
		public const string ShowLogThreadTimesProperty = "ShowLogThreadTimes";
		public const string ShowLogThreadDetailsProperty = "ShowLogThreadDetails";
		private const string ConfigFile = @"\FlashDrive\StopWatchCF.config";
		public const string PortNumberProperty = "PortNumber";
		public const string IPAddressProperty = "IPAddress";
		public const string SilentProperty = "Silent";
		[SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources")]
		private static IntPtr msTickHandle;
		private static readonly UdpClient Client;
		private static readonly long StartingTime;
		private static readonly Dictionary<string, long> Timestamps;
		private static readonly List<string> ThreadTimestamps;
		private static bool silent;
		private static IPAddress address;
		private static int portNumber;
		private static bool projectStartup;
		private static bool toolManager;
		private static bool screenTime;
		private static bool detailedScreenTime;
		private static bool instantiateTime;
		private static bool logThreads;
		private static bool logThreadDetails;
		private static Flags checkflag;
		#endregion

		#region CTOROR
		static StopWatchCF()
		{
			msTickHandle = (IntPtr)(-1);
			silent = true;
			address = IPAddress.Broadcast;
			portNumber = 8080;
			if (Client == null)
			{
				Client = new UdpClient();
			}
			if (StartingTime == 0)
			{
				StartingTime = ElapsedMicroseconds;
			}
			Timestamps = new Dictionary<string, long>();
			ThreadTimestamps = new List<string>();
			CheckFlag = Flags.Ignore;

			LoadSettings();
		}
		#endregion

		#region Methods
		private static void LoadSettings()
		{
			if (File.Exists(ConfigFile))
			{
				using (var r = File.OpenText(ConfigFile))
				{
					while (!r.EndOfStream)
					{
						ParseLine(r.ReadLine());
					}
				}
			}
		}
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private static void ParseLine(string line)
		{
			if (string.IsNullOrEmpty(line))
			{
				return;
			}
			var setting = line.Split(new[] { ':' });
			if (setting.Length != 2)
			{
				return;
			}

			try
			{
				if (setting[0] == SilentProperty)
				{
					Silent = bool.Parse(setting[1]);
					return;
				}
				if (setting[0] == IPAddressProperty)
				{
					Address = IPAddress.Parse(setting[1]);
					return;
				}
				if (setting[0] == PortNumberProperty)
				{
					PortNumber = int.Parse(setting[1], CultureInfo.InvariantCulture);
					return;
				}
				if (setting[0] == ShowProjectStartupTimeProperty)
				{
					ShowProjectStartupTime = bool.Parse(setting[1]);
					return;
				}
				if (setting[0] == ShowToolManagerTimesProperty)
				{
					ShowToolManagerTimes = bool.Parse(setting[1]);
					return;
				}
				if (setting[0] == ShowScreenTimesProperty)
				{
					ShowScreenTimes = bool.Parse(setting[1]);
					return;
				}
				if (setting[0] == ShowDetailedScreenTimesProperty)
				{
					ShowDetailedScreenTimes = bool.Parse(setting[1]);
					return;
				}
				if (setting[0] == ShowInstantiateTimesProperty)
				{
					ShowInstantiateTimes = bool.Parse(setting[1]);
					return;
				}
				if (setting[0] == ShowLogThreadTimesProperty)
				{
					ShowLogThreadTimes = bool.Parse(setting[1]);
					return;
				}
				if (setting[0] == ShowLogThreadDetailsProperty)
				{
					ShowLogThreadDetails = bool.Parse(setting[1]);
				}
			} catch (Exception)
			{
				
			}
		}

		[SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
		public static void SaveSettings()
		{
			if (File.Exists(ConfigFile))
			{
				File.Delete(ConfigFile);
			}
			var settings = new List<string>
				{
					string.Format(CultureInfo.InvariantCulture, "{0}:{1}", SilentProperty, Silent.ToString().ToLower(CultureInfo.InvariantCulture)),
					string.Format(CultureInfo.InvariantCulture, "{0}:{1}", IPAddressProperty, Address),
					string.Format(CultureInfo.InvariantCulture, "{0}:{1}", PortNumberProperty, PortNumber),
					string.Format(CultureInfo.InvariantCulture, "{0}:{1}", ShowProjectStartupTimeProperty, ShowProjectStartupTime.ToString().ToLower(CultureInfo.InvariantCulture)),
					string.Format(CultureInfo.InvariantCulture, "{0}:{1}", ShowToolManagerTimesProperty, ShowToolManagerTimes.ToString().ToLower(CultureInfo.InvariantCulture)),
					string.Format(CultureInfo.InvariantCulture, "{0}:{1}", ShowInstantiateTimesProperty, ShowInstantiateTimes.ToString().ToLower(CultureInfo.InvariantCulture)),
					string.Format(CultureInfo.InvariantCulture, "{0}:{1}", ShowScreenTimesProperty, ShowScreenTimes.ToString().ToLower(CultureInfo.InvariantCulture)),
					string.Format(CultureInfo.InvariantCulture, "{0}:{1}", ShowDetailedScreenTimesProperty, ShowDetailedScreenTimes.ToString().ToLower(CultureInfo.InvariantCulture))
				};
			using (var writer = File.CreateText(ConfigFile))
			{
				foreach (var setting in settings)
				{
					writer.WriteLine(setting);
				}
			}
		}
		private static bool SkipTimes(Flags flag)
		{
			switch (flag)
			{
				case Flags.Ignore:
					return false;
				case Flags.StartupTime:
					return (!ShowProjectStartupTime);
				case Flags.ScreenTimes:
					return (!ShowScreenTimes);
				case Flags.ToolManager:
					return (!ShowToolManagerTimes);
				case Flags.Instantiate:
					return (!ShowInstantiateTimes);
			}
			return false;
		}
		private static string CombineParts(string[] args)
		{
			var use = string.Empty;
			for (var i = 0; (i < args.Length); i += 1)
			{
				use = use + args[i] + ":";
			}
			return use;
		}
		#endregion

		#region Properties
		private static IntPtr TickHandle
		{
			get
			{
				if (msTickHandle == (IntPtr)(-1))
				{
					msTickHandle = NativeMethods.CreateFile(
													@"/Device/RAMDEV:", 
													NativeMethods.GENERIC_READ | NativeMethods.GENERIC_WRITE,
													0, 
													0, 
													NativeMethods.OPEN_EXISTING, 
													0, 
													0);
				}
				return msTickHandle;
			}
		}
		private static long BaseTicks
		{
			get
			{
				var clock = -1;
				
				if (Environment.OSVersion.Platform != PlatformID.WinCE)
				{
					return 0;
				}

				if (TickHandle != (IntPtr)(-1)) // Not an Invalid Handle
				{
					long t64 = 0;
					NativeMethods.DeviceIoControl(
											TickHandle, 
											270625u, 
											IntPtr.Zero, 
											0, 
											ref t64, 
											4, 
											ref clock, 
											IntPtr.Zero);
					return (long)(t64 / ClockSpeed);
				}
				return NativeMethods.GetTickCount() * 1000;
			}
		}

		/// <summary>
		/// Gets the total time that has elapsed since the start of the program
		/// </summary>
		public static long ElapsedMicroseconds
		{
			get
			{
				return BaseTicks;
			}
		}

		/// <summary>
		/// Sends a message to the output stream if the UDP Stream has been set up and is configured
		/// </summary>
		public static void Send(string message)
		{
			if (Silent)
			{
				return;
			}
			message += "\r\n";
			byte[] data;
			IPEndPoint endpoint;
			data = Encoding.ASCII.GetBytes(message);
			endpoint = new IPEndPoint(address, portNumber);
			Client.Send(data, data.Length, endpoint);
		}

		/// <summary>
		/// IP Address to save logs to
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
		/// Port Number to save log file to
		/// </summary>
		public static int PortNumber
		{
			get
			{
				return portNumber;
			}
			set
			{
				portNumber = value;
			}
		}
		/// <summary>
		/// Silent
		/// </summary>
		public static bool Silent
		{
			get
			{
				return silent;
			}
			set
			{
				silent = value;
			}
		}

		/// <summary>
		/// Show Project Startup Time
		/// </summary>
		public static bool ShowProjectStartupTime
		{
			get
			{
				return projectStartup;
			}
			set
			{
				projectStartup = value;
			}
		}
		/// <summary>
		/// Show Tool Manager Times
		/// </summary>
		public static bool ShowToolManagerTimes
		{
			get
			{
				return toolManager;
			}
			set
			{
				toolManager = value;
			}
		}
		/// <summary>
		/// Show Screen Times
		/// </summary>
		public static bool ShowScreenTimes
		{
			get
			{
				return screenTime;
			}
			set
			{
				screenTime = value;
			}
		}

		/// <summary>
		/// Show Screen Times (Detailed)
		/// </summary>
		public static bool ShowDetailedScreenTimes
		{
			get
			{
				return detailedScreenTime;
			}
			set
			{
				detailedScreenTime = value;
			}
		}
		/// <summary>
		/// Show Instantiate Times
		/// </summary>
		public static bool ShowInstantiateTimes
		{
			get
			{
				return instantiateTime;
			}
			set
			{
				instantiateTime = value;
			}
		}
		/// <summary>
		/// Show Log Thread Times
		/// </summary>
		public static bool ShowLogThreadTimes
		{
			get
			{
				return logThreads;
			}
			set
			{
				logThreads = value;
			}
		}

		/// <summary>
		/// Show Log Thread Details
		/// </summary>
		public static bool ShowLogThreadDetails
		{
			get
			{
				return logThreadDetails;
			}
			set
			{
				logThreadDetails = value;
			}
		}
		/// <summary>
		/// Check against this flag to see if we should ignore a stopwatch called
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flag")]
		public static Flags CheckFlag
		{
			get
			{
				return checkflag;
			}
			set
			{
				checkflag = value;
			}
		}
		/// <summary>
		/// The Timestamps that are saved
		/// </summary>
		public static Dictionary<string, long> Timestamp
		{
			get
			{
				return Timestamps;
			}
		}
		#endregion


		#region TimeStamps
		/// <summary>
		/// Sets a timestamp in memory
		/// </summary>
		/// <param name="identifier">Location for Timestamp</param>
		public static void SetTimestamp(string identifier)
		{
			var ticksnow = ElapsedMicroseconds;
			Timestamps[identifier] = ticksnow;
		}
		/// <summary>
		/// Sets a timestamp in memory
		/// </summary>
		/// <param name="args">Array of locations</param>
		public static void SetTimestamp(params string[] args)
		{
			SetTimestamp(CheckFlag, args);
		}

		/// <summary>
		/// Sets a timestamp in memory
		/// </summary>
		/// <param name="flag">Time Type</param>
		/// <param name="args">Array of locations</param>
		[SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "flag")]
		public static void SetTimestamp(Flags flag, params string[] args)
		{
			var identifier = CombineParts(args);
			if (SkipTimes(flag))
			{
				if (!ThreadTimestamps.Contains(identifier))
				{
					ThreadTimestamps.Add(identifier);
				}
				return;
			}
			var ticksnow = ElapsedMicroseconds;
			Timestamps[identifier] = ticksnow;
		}

		/// <summary>
		/// Reports a Timestamp and then Removes it from memory
		/// </summary>
		/// <param name="identifier">Location for Timestamp</param>
		public static void ReportTimestamp(string identifier)
		{
			ReportTimestamp(false, identifier);
		}
		/// <summary>
		/// Reports a Timestamp and then Removes it from memory
		/// </summary>
		/// <param name="args">Array of locations</param>
		public static void ReportTimestamp(params string[] args)
		{
			ReportTimestamp(false, CombineParts(args));
		}

		/// <summary>
		/// Reports a Timestamp and then Removes it from memory
		/// </summary>
		/// <param name="removeEntry">Should this entry be removed from memory, or should it be saved so another call can be made to remove it</param>
		/// <param name="args">Array of locations</param>
		public static void ReportTimestamp(bool removeEntry, params string[] args)
		{
			ReportTimestamp(removeEntry, CombineParts(args));
		}
		/// <summary>
		/// Reports a Timestamp and then Removes it from memory
		/// </summary>
		/// <param name="removeEntry">Should this entry be removed from memory, or should it be saved so another call can be made to remove it</param>
		/// <param name="identifier">Location for Timestamp</param>
		public static void ReportTimestamp(bool removeEntry, string identifier)
		{
			string description;
			string timediff;
			var ticksnow = ElapsedMicroseconds;
			if (Timestamps.ContainsKey(identifier))
			{
				//Compute tick duration and report.
				var ticksdiff = ticksnow - Timestamps[identifier];

				if ((ticksdiff == 0) || ((ticksdiff / 1000L) < 1))
				{
					description = Resources.StopWatchCFTickStamp;
					timediff = ticksdiff.ToString(CultureInfo.InvariantCulture);
				} else if ((ticksdiff / 1000000L) < 1)
				{
					var ticks = ticksdiff / 1000L;
					timediff = ticks.ToString(CultureInfo.InvariantCulture);
					description = Resources.StopWatchCFMSStamp;
				} else if (((ticksdiff / 1000000L) / 60L) < 1)
				{
					double mticks = ticksdiff / 1000L;
					var seconds = (int)Math.Floor(mticks / 1000.0 % 60.0);
					var ms = (int)Math.Floor(mticks - (seconds * 1000));
					description = Resources.StopWatchCFSStamp;
					timediff = string.Format(CultureInfo.InvariantCulture, Resources.StopWatchCFSTime, seconds.ToString("00", CultureInfo.InvariantCulture), ms.ToString("000", CultureInfo.InvariantCulture));
				} else
				{
					double mticks = ticksdiff / 1000L;
					var minutes = (int)Math.Floor(mticks / 1000.0 / 60.0);
					var seconds = (int)Math.Floor(mticks / 1000.0 % 60.0);
					var ms = (int)Math.Floor(mticks - (((minutes * 60) + seconds) * 1000));
					timediff = string.Format(CultureInfo.InvariantCulture, Resources.StopWatchCFMStamp, minutes.ToString("00", CultureInfo.InvariantCulture), seconds.ToString("00", CultureInfo.InvariantCulture), ms.ToString("000", CultureInfo.InvariantCulture));
					description = Resources.StopWatchCFTStamp;
				}
			} else
			{
				// Didn't find the Timestamp
				if (ThreadTimestamps.Contains(identifier))
				{
					ThreadTimestamps.Remove(identifier);
				}
				else
				{
					Send(string.Format(CultureInfo.InvariantCulture, "Error Finding Timestamp \"{0}\"", identifier));
				}
				return;
			}
			if (removeEntry)
			{
				Send(string.Format(CultureInfo.InvariantCulture, Resources.StopWatchCFCompleteMessage, DateTime.Now, identifier, timediff, description));
			} else
			{
				Send(string.Format(CultureInfo.InvariantCulture, Resources.StopWatchCFTimingMessage, identifier, timediff, description));
			}
		}
		/// <summary>
		/// Remove Timestamp from memory
		/// </summary>
		/// <param name="identifier">Location for Timestamp</param>
		public static void RemoveTimestamp(string identifier)
		{
			if (Timestamps.ContainsKey(identifier))
			{
				Timestamps.Remove(identifier);
			}
		}
		/// <summary>
		/// Remove Timestamp from memory
		/// </summary>
		/// <param name="args">Array of locations</param>
		public static void RemoveTimestamp(params string[] args)
		{
			RemoveTimestamp(CombineParts(args));
		}
		/// <summary>
		/// Reports a Timestamp and then Removes it from memory
		/// </summary>
		/// <param name="identifier">Location for Timestamps</param>
		public static void ReportAndRemoveTimestamp(string identifier)
		{
			ReportTimestamp(false, identifier);
			RemoveTimestamp(identifier);
		}
		/// <summary>
		/// Reports a Timestamp and then Removes it from memory
		/// </summary>
		/// <param name="args">Array of locations</param>
		public static void ReportAndRemoveTimestamp(params string[] args)
		{
			var identifier = CombineParts(args);
			ReportTimestamp(false, identifier);
			RemoveTimestamp(identifier);
		}
		/// <summary>
		/// Reports a Timestamp and then Removes it from memory
		/// </summary>
		/// <param name="removeEntry">Should this entry be removed from memory, or should it be saved so another call can be made to remove it</param>
		/// <param name="identifier">Location for Timestamps</param>
		public static void ReportAndRemoveTimestamp(bool removeEntry, string identifier)
		{
			ReportTimestamp(removeEntry, identifier);
			RemoveTimestamp(identifier);
		}
		/// <summary>
		/// Reports a Timestamp and then Removes it from memory
		/// </summary>
		/// <param name="removeEntry">Should this entry be removed from memory, or should it be saved so another call can be made to remove it</param>
		/// <param name="args">Array of locations</param>
		public static void ReportAndRemoveTimestamp(bool removeEntry, params string[] args)
		{
			var identifier = CombineParts(args);
			ReportTimestamp(removeEntry, identifier);
			RemoveTimestamp(identifier);
		}
		#endregion

		#region Memory Compaction
		/// <summary>
		/// Compacts all currently allocated heaps
		/// </summary>
		public static void CompactHeaps()
		{
			NativeMethods.CompactAllHeaps();
		}
		#endregion
	}
}
