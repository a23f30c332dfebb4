/*
 * Exposes a native hardware library's functions as static .NET members for the buzzer, touch beep,
 * keys, temperature, backlight, LEDs, brand name, DIP switch, MAC address, compact flash, serial
 * port mode, multi-tap, volume, keyboard click and hardware type. Most wrappers catch
 * DllNotFoundException and MissingMethodException (some catch any Exception), log or ignore it,
 * and return a neutral value such as false, 0 or an empty string. This lets the same calls run
 * where the library or an entry point is absent. The backlight getters and compact-flash checks
 * have no handler, so their failures reach the caller. The only shared state is a static flag that
 * Beep sets after its first successful backlight-power call.
 */
using log4net;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Interop.BeHWApi
{
	/// <summary>
	/// Values reach the native SetPort422Mode call unchanged as its mode argument, and PortMode422
	/// is zero.
	/// </summary>
	[Flags]
	public enum PortModeType
	{
		PortMode422 = 0,
		PortMode485 = 1,
		PortMode232 = 2
	}

	public class BeHWApi
	{
		/// <summary>
		/// These three hardware type codes are the only values IsTrinity treats as a match for
		/// GetHwType.
		/// </summary>
		private const int FID_HW_TYPE_TRINITY_64T = 20;

		private const int FID_HW_TYPE_TRINITY_104T = 21;

		private const int FID_HW_TYPE_TRINITY_150T = 22;

		/// <summary>
		/// Stays false if the first backlight-power call in Beep throws, so the next Beep tries
		/// that call again.
		/// </summary>
		private static bool bInit;

		/// <summary>
		/// Fallback used by Beep only when the library's buzzer call cannot be loaded or found.
		/// </summary>
		[DllImport("Kernel32", EntryPoint = "Beep")]
		private static extern bool Kernel32_Beep(int frequence, int duration);

		[DllImport("BeHwApi", EntryPoint = "SetBuzzer")]
		private static extern int BeHWAPI_SetBuzzer(uint frequence, uint duration, int queued);

		[DllImport("BeHwApi", EntryPoint = "HasKeys")]
		private static extern int BeHWAPI_HasKeys();

		[DllImport("BeHwApi", EntryPoint = "HasTouch")]
		private static extern int BeHWAPI_HasTouch();

		[DllImport("BeHwApi", EntryPoint = "EnableTouchBeep")]
		private static extern int BeHWAPI_EnableTouchBeep();

		[DllImport("BeHwApi", EntryPoint = "DisableTouchBeep")]
		private static extern int BeHWAPI_DisableTouchBeep();

		[DllImport("BeHwApi", EntryPoint = "GetInternalTemperature")]
		private static extern int BeHWAPI_GetInternalTemperature();

		[DllImport("BeHwApi", EntryPoint = "UseBeHwApiForBacklightFunctions")]
		private static extern bool BeHWAPI_UseBeHwApiForBacklightFunctions();

		[DllImport("BeHwApi", EntryPoint = "SetBacklightPower")]
		private static extern bool BeHWAPI_SetBacklightPower(uint level);

		[DllImport("BeHwApi", EntryPoint = "GetBacklightPower")]
		private static extern uint BeHWAPI_GetBacklightPower();

		[DllImport("BeHwApi", EntryPoint = "SetBacklightTimeOut")]
		private static extern bool BeHWAPI_SetBacklightTimeout(uint timeout);

		[DllImport("BeHwApi", EntryPoint = "GetBacklightTimeOut")]
		private static extern uint BeHWAPI_GetBacklightTimeout();

		[DllImport("BeHwApi", EntryPoint = "SetLedColorAndBlink")]
		private static extern int BeHWAPI_SetLedColorAndBlink(int nLedIndex, int eLedColor, int eLedBlinkFrequency);

		[DllImport("BeHwApi", EntryPoint = "GetLedCount")]
		private static extern int BeHWAPI_GetLedCount();

		[DllImport("BeHwApi", EntryPoint = "HasLeds")]
		private static extern int BeHWAPI_HasLeds();

		[DllImport("BeHwApi", EntryPoint = "GetBrandTypeName")]
		private static extern bool BeHWAPI_GetBrandTypeName(byte[] name, int size);

		[DllImport("BeHwApi", EntryPoint = "GetDipSwitchValue")]
		private static extern int BeHWAPI_GetDipSwitchValue();

		[DllImport("BeHwApi", EntryPoint = "GetMacAddress")]
		private static extern bool BeHWAPI_GetMacAddress(byte[] macAddress);

		[DllImport("BeHwApi", EntryPoint = "GetMacAddressString")]
		private static extern bool BeHWAPI_GetMacAddressString(byte[] macAddressString);

		[DllImport("BeHwApi", EntryPoint = "IsInternalCompactFlashPresent")]
		private static extern int BeHWAPI_IsInternalCompactFlashPresent();

		[DllImport("BeHwApi", EntryPoint = "IsExternalCompactFlashPresent")]
		private static extern int BeHWAPI_IsExternalCompactFlashPresent();

		[DllImport("BeHwApi", EntryPoint = "SetPort422Mode")]
		private static extern bool BeHWAPI_SetPort422Mode(IntPtr handle, PortModeType portModeType);

		[DllImport("BeHwApi", EntryPoint = "GetImageVersion")]
		private static extern int BeHWAPI_GetImageVersion(ref int varsionMajor, ref int varsionMinor, ref int versionBuild);

		[DllImport("BeHwApi", EntryPoint = "GetImageVersionString")]
		private static extern bool BeHWAPI_GetImageVersionString(ushort[] lpsz, int nBufferSize);

		[DllImport("BeHwApi", EntryPoint = "EnableMultiTap")]
		private static extern bool BeHWAPI_EnableMultiTap();

		[DllImport("BeHwApi", EntryPoint = "DisableMultiTap")]
		private static extern bool BeHWAPI_DisableMultiTap();

		[DllImport("BeHwApi", EntryPoint = "SetVolume")]
		private static extern bool BeHWAPI_SetVolume(int volume);

		[DllImport("BeHwApi", EntryPoint = "EnableKeyboardClick")]
		private static extern bool BeHWAPI_EnableKeyboardClick();

		[DllImport("BeHwApi", EntryPoint = "DisableKeyboardClick")]
		private static extern bool BeHWAPI_DisableKeyboardClick();

        [DllImport("BeHwApi.dll", EntryPoint = "GetHwType")]
        private static extern int BeHWAPI_GetHwType();

        private static readonly ILog log = LogManager.GetLogger(typeof(BeHWApi));

		public static string GetImageVersion
		{
			get
			{
				string result = string.Empty;
				// Both native paths run only on Windows CE, and every other platform gets the
				// empty string.
				if (Environment.OSVersion.Platform == PlatformID.WinCE)
				{
					try
					{
						// Holds 100 UTF-16 units, and the size passed matches the array length.
						ushort[] versionBuffer = new ushort[100];
						if (BeHWAPI_GetImageVersionString(versionBuffer, 100))
						{
							StringBuilder stringBuilder = new StringBuilder();
							int index = 0;
							// Each unit is cast to a char and copying stops at the first zero, so
							// the string holds only the text before the terminator.
							while (versionBuffer[index] != 0)
							{
								stringBuilder.Append((char)versionBuffer[index]);
								index++;
							}
							return stringBuilder.ToString();
						}
					}
					catch (DllNotFoundException)
					{
					}
					catch (MissingMethodException)
					{
					}
					// Reached when the string call returned false or its entry point is missing;
					// the parts are joined with dots, so 7, 0 and 12 give "7.0.12", and the native
					// return code is not checked.
					try
					{
						int varsionMajor = 0;
						int varsionMinor = 0;
						int versionBuild = 0;
						BeHWAPI_GetImageVersion(ref varsionMajor, ref varsionMinor, ref versionBuild);
						return string.Format("{0}.{1}.{2}", varsionMajor.ToString(), varsionMinor.ToString(), versionBuild.ToString());
					}
					catch (DllNotFoundException ex)
					{
						log.Info(ex);
					}
					catch (MissingMethodException ex)
					{
						log.Info(ex);
					}
				}
				// Off Windows CE, or when both native paths throw, the result is an empty string.
				return result;
			}
		}

		/// <summary>
		/// The property is write-only: true calls the enable entry point and false calls the
		/// disable one, and a load failure is logged and ignored.
		/// </summary>
		public static bool IsTouchBeepEnabled
		{
			set
			{
				try
				{
					if (value)
					{
						BeHWAPI_EnableTouchBeep();
					}
					else
					{
						BeHWAPI_DisableTouchBeep();
					}
				}
				catch (DllNotFoundException ex)
				{
					log.Info(ex);
				}
				catch (MissingMethodException ex)
				{
					log.Info(ex);
				}
			}
		}

		public static void Beep()
		{
			// Passes 800 and 200 as the frequency and duration to the overload below.
			Beep(800u, 200u);
		}

		public static void Beep(uint frequence, uint duration)
		{
			try
			{
				// The first call reads the backlight power once and discards the value before the
				// buzzer is used.
				if (!bInit)
				{
					BeHWAPI_GetBacklightPower();
					bInit = true;
				}
				// The queued argument is 1 and the buzzer's return code is ignored; returning here
				// skips the Kernel32 fallback.
				BeHWAPI_SetBuzzer(frequence, duration, 1);
				return;
			}
			catch (DllNotFoundException ex)
			{
				log.Info(ex);
			}
			catch (MissingMethodException ex)
			{
				log.Info(ex);
			}
			// Only reached after a load failure above; the uint values are cast to int, so values
			// above int.MaxValue become negative.
			try
			{
				Kernel32_Beep((int)frequence, (int)duration);
			}
			catch (DllNotFoundException ex)
			{
				log.Info(ex);
			}
			catch (MissingMethodException ex)
			{
				log.Info(ex);
			}
		}

		public static bool HasKeys()
		{
			try
			{
				// Any nonzero native result counts as true.
				return BeHWAPI_HasKeys() != 0;
			}
			catch (DllNotFoundException ex)
			{
				log.Info(ex);
			}
			catch (MissingMethodException ex)
			{
				log.Info(ex);
			}
			return false;
		}

		public static bool HasTouch()
		{
			try
			{
				return BeHWAPI_HasTouch() != 0;
			}
			catch (DllNotFoundException ex)
			{
				log.Info(ex);
			}
			catch (MissingMethodException ex)
			{
				log.Info(ex);
			}
			return false;
		}

		public static int GetInternalTemperature()
		{
			try
			{
				// A load failure returns 0, which cannot be told apart from a real reading of 0.
				return BeHWAPI_GetInternalTemperature();
			}
			catch (DllNotFoundException)
			{
			}
			catch (MissingMethodException)
			{
			}
			return 0;
		}

		public static bool UseBeHwApiForBacklightFunctions
		{
			get
			{
				try
				{
					// Unlike the DLL-only handlers, this one catches any exception and reports
					// false.
					return BeHWAPI_UseBeHwApiForBacklightFunctions();
				}
				catch (Exception)
				{
				}
				return false;
			}
		}

		public static bool SetBacklightPower(int level)
		{
			try
			{
				// A negative level wraps when cast to uint, so -1 is sent as 4294967295.
				return BeHWAPI_SetBacklightPower((uint)level);
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// There is no handler, so a missing library or entry point propagates to the caller.
		/// </summary>
		public static uint GetBacklightPower()
		{
			return BeHWAPI_GetBacklightPower();
		}

		public static bool SetBacklightTimeout(int level)
		{
			try
			{
				return BeHWAPI_SetBacklightTimeout((uint)level);
			}
			catch (Exception)
			{
			}
			return false;
		}

		public static uint GetBacklightTimeout()
		{
			return BeHWAPI_GetBacklightTimeout();
		}

		public static bool SetLedColorAndBlink(int ledIndex, LedColor ledColor, LedFrequency ledFrequency)
		{
			try
			{
				// Both enums are passed as their integer values, and a nonzero native result means
				// success.
				return BeHWAPI_SetLedColorAndBlink(ledIndex, (int)ledColor, (int)ledFrequency) != 0;
			}
			catch (DllNotFoundException ex)
			{
				log.Info(ex);
			}
			catch (MissingMethodException ex)
			{
				log.Info(ex);
			}
			return false;
		}

		public static bool HasLeds()
		{
			// Returns false on platforms other than Windows CE without calling the native code.
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				try
				{
					return BeHWAPI_HasLeds() != 0;
				}
				catch (DllNotFoundException ex)
				{
					log.Info(ex);
				}
				catch (MissingMethodException ex)
				{
					log.Info(ex);
				}
			}
			return false;
		}

		public static int GetLedCount()
		{
			try
			{
				return BeHWAPI_GetLedCount();
			}
			catch (DllNotFoundException ex)
			{
				log.Info(ex);
			}
			catch (MissingMethodException ex)
			{
				log.Info(ex);
			}
			return 0;
		}

		public static bool GetBrandTypeName(ref string name)
		{
			try
			{
				// The 1024-byte buffer and the size passed to the native call match; each byte up
				// to the first zero becomes one char.
				byte[] array = new byte[1024];
				bool result = BeHWAPI_GetBrandTypeName(array, 1024);
				for (int i = 0; i < 1024; i++)
				{
					if (array[i] == 0)
					{
						break;
					}
					// Characters are appended to the caller's current value rather than replacing
					// it, so pass an empty string to receive only the name; a null value acts as
					// empty.
					name += (char)array[i];
				}
				// The native result is returned as is, so the name may have been appended even
				// when the result is false.
				return result;
			}
			catch (MissingMethodException)
			{
			}
			catch (DllNotFoundException)
			{
			}
			return false;
		}

		public static int GetDipSwitchValue()
		{
			try
			{
				return BeHWAPI_GetDipSwitchValue();
			}
			catch (DllNotFoundException ex)
			{
				log.Info(ex);
			}
			catch (MissingMethodException ex)
			{
				log.Info(ex);
			}
			return 0;
		}

		public static bool GetMacAddress(ref byte[] macAddress)
		{
			try
			{
				// The caller's array is handed straight to the native call to fill; its length is
				// not checked here.
				return BeHWAPI_GetMacAddress(macAddress);
			}
			catch (MissingMethodException)
			{
			}
			catch (DllNotFoundException)
			{
			}
			return false;
		}

		public static bool GetMacAddressString(ref string macAddressString)
		{
			try
			{
				byte[] array = new byte[100];
				// No size is passed to the native call, and only the first 100 bytes are read
				// back.
				bool result = BeHWAPI_GetMacAddressString(array);
				for (int i = 0; i < 100; i++)
				{
					if (array[i] == 0)
					{
						break;
					}
					// Like GetBrandTypeName, this appends to whatever string the caller passed in.
					macAddressString += (char)array[i];
				}
				return result;
			}
			catch (MissingMethodException)
			{
			}
			catch (DllNotFoundException)
			{
			}
			return false;
		}

		public static bool IsInternalCompactFlashPresent()
		{
			// There is no handler here or in the external check, so load failures propagate.
			return BeHWAPI_IsInternalCompactFlashPresent() != 0;
		}

		public static bool IsExternalCompactFlashPresent()
		{
			return BeHWAPI_IsExternalCompactFlashPresent() != 0;
		}

		public static bool SetPort422Mode(IntPtr handle, PortModeType portModeType)
		{
			try
			{
				// The handle and mode go to the native call unchanged, and a load failure gives
				// false.
				return BeHWAPI_SetPort422Mode(handle, portModeType);
			}
			catch (DllNotFoundException ex)
			{
				log.Info(ex);
			}
			catch (MissingMethodException ex)
			{
				log.Info(ex);
			}
			return false;
		}

		public static bool EnableMultiTap()
		{
			try
			{
				return BeHWAPI_EnableMultiTap();
			}
			catch (Exception)
			{
			}
			return false;
		}

		public static bool DisableMultiTap()
		{
			try
			{
				return BeHWAPI_DisableMultiTap();
			}
			catch (Exception)
			{
			}
			return false;
		}

		public static bool SetVolume(int volume)
		{
			try
			{
				// The volume is passed unchanged, and any exception results in false.
				return BeHWAPI_SetVolume(volume);
			}
			catch (Exception)
			{
			}
			return false;
		}

		public static bool EnableKeyboardClick()
		{
			try
			{
				return BeHWAPI_EnableKeyboardClick();
			}
			catch (Exception)
			{
			}
			return false;
		}

		public static bool DisableKeyboardClick()
		{
			try
			{
				return BeHWAPI_DisableKeyboardClick();
			}
			catch (Exception)
			{
			}
			return false;
		}

		public static int GetHwType
		{
			get
			{
				try
				{
					// Any exception yields 0, which matches none of the Trinity codes.
					return BeHWAPI_GetHwType();
				}
				catch (Exception)
				{
				}
				return 0;
			}
		}

        public static bool IsTrinity
        {
            get
            {
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    // For example, 21 returns true, while 0 from a failed call returns false.
                    switch (GetHwType)
                    {
                        case FID_HW_TYPE_TRINITY_64T:
                        case FID_HW_TYPE_TRINITY_104T:
                        case FID_HW_TYPE_TRINITY_150T:
                            return true;
                        default:
                            return false;
                    }
                }
                return false;
            }
        }
    }
}
