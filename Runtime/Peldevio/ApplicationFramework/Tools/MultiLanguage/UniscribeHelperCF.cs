/*
 * Keeps the DisableUniscribe value under HKEY_LOCAL_MACHINE in line with a keyboard layout's
 * Uniscribe mode. The IKeyboardLayoutInfo overload reads the current value and asks the
 * two-argument overload what to do. It then writes the new value if one is needed and returns
 * whether a reboot follows. The two-argument overload only decides: OSDecides changes nothing,
 * Disabled wants 1 and Enabled wants 0, and any change of value asks for a reboot.
 */
using System;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
	internal sealed class UniscribeHelperCF
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(UniscribeHelperCF));

		private const string Regpath = @"\SYSTEM\GDI\Uniscribe";
		private const string SubKey = "DisableUniscribe";
		
		/// <summary>
		/// A missing key reads as 0, which is the same as enabled, so Enabled on a device without
		/// the key needs no write.
		/// </summary>
		private const int DefaultUniscribeValue = 0;
		private const int UniscribeEnabled = 0;
		private const int UniscribeDisabled = 1;

		/// <summary>
		/// Outcome of the decision: whether to write, which value to write and whether a reboot is
		/// needed. The defaults mean no action.
		/// </summary>
		internal sealed class UpdateRegistryResponse
		{
			public UpdateRegistryResponse()
			{
				RebootRequired = false;
				SetRegistryRequired = false;
				RegistryValue = 0;
			}
			public bool RebootRequired { get; set; }
			public bool SetRegistryRequired { get; set; }
			public int RegistryValue { get; set; }
		}

		internal static bool UpdateRegistry(IKeyboardLayoutInfo keyboardLayoutInfo)
		{
			UpdateRegistryResponse response = UpdateRegistry(keyboardLayoutInfo.UniscribeMode, GetDisableUniscribeFromRegistry());
			if (response.SetRegistryRequired)
				SetDisableUniscribeInRegistry(response.RegistryValue);

			return response.RebootRequired;
		}

		internal static UpdateRegistryResponse UpdateRegistry(UniscribeModes newUniscribeMode, int currentUniscribe)
		{
			var response = new UpdateRegistryResponse();
			// For example, Enabled with a current value of 1 yields a write of 0 and a reboot,
			// while Enabled with 0 leaves every flag false.
			if (newUniscribeMode == UniscribeModes.OSDecides)
				return response;
			if (newUniscribeMode == UniscribeModes.Disabled)
			{
				if (currentUniscribe != UniscribeDisabled)
				{
					response.SetRegistryRequired = true;
					response.RegistryValue = UniscribeDisabled;
					response.RebootRequired = true;
				}
			}
			if (newUniscribeMode == UniscribeModes.Enabled)
			{
				if (currentUniscribe != UniscribeEnabled)
				{
					response.SetRegistryRequired = true;
					response.RegistryValue = UniscribeEnabled;
					response.RebootRequired = true;
				}
			}

			return response;
		}

		private static void SetDisableUniscribeInRegistry(int newvalue)
		{
			try
			{
				Log.InfoFormat("Setting new unscribe property " + newvalue.ToString());
				var subKey = Registry.LocalMachine.OpenSubKey(Regpath, true);
				// Creating the key when it is absent lets the first write succeed on a device that
				// never had it.
				if (subKey == null)
				{
					subKey = Registry.LocalMachine.CreateSubKey(Regpath);
				}
				subKey.SetValue(SubKey, newvalue);
			}
				catch (Exception e)
			{
				// Failures are only logged at debug level and not rethrown, so the caller still
				// reports a reboot even when the write failed.
				Log.DebugFormat(e.Message);
			}
		}

		private static int GetDisableUniscribeFromRegistry()
		{
			var subKey = Registry.LocalMachine.OpenSubKey(Regpath, false);
			// If the key exists but the value does not, GetValue returns null and ToString throws.
			// A non-integer value makes int.Parse throw. Neither exception is caught here.
			if (subKey == null)
				return DefaultUniscribeValue;
			else	
				return int.Parse(subKey.GetValue(SubKey).ToString());
		}
	}
}
