// Stand-in for BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun.BeHwApiEx: the panel's buzzer, keys, touch and serial port calls. A desktop PC is no panel: it has no keys, no multi-tap, no switchable serial ports, and the buzzer is the console beep.
using System;

namespace BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun
{
    public static class BeHwApiEx
    {
        /// <summary>Where the hardware API reports what it could not do.</summary>
        public interface ILog
        {
            void Info(Exception e);
        }

        private static ILog log;
        private static bool touchBeepEnabled;

        public static void InitializeLog(ILog logger)
        {
            log = logger;
        }

        /// <summary>True on a panel, where the visual themes are too slow; a desktop keeps them.</summary>
        public static bool ShouldDisableVisualThemes()
        {
            return false;
        }

        /// <summary>True on the panel PC family that has the panel's serial ports and LEDs; a desktop is none.</summary>
        public static bool IsOptimus()
        {
            return false;
        }

        /// <summary>True on a panel with a Trinity board; a desktop is none.</summary>
        public static bool IsTrinity
        {
            get { return false; }
        }

        /// <summary>True when the panel has function keys; a desktop keyboard is not such a key panel.</summary>
        public static bool HasKeys()
        {
            return false;
        }

        /// <summary>False: the backlight is driven through the display, not through this API.</summary>
        public static bool UseBeHwApiForBacklightFunctions
        {
            get { return false; }
        }

        public static bool IsTouchBeepEnabled
        {
            get { return touchBeepEnabled; }
            set { touchBeepEnabled = value; }
        }

        /// <summary>Turns the click of the panel keys on or off; a desktop keyboard has none.</summary>
        public static void EnableKeyClick(bool enable)
        {
        }

        /// <summary>Multi-tap (several letters on one panel key) on; a desktop keyboard has no multi-tap.</summary>
        public static bool EnableMultiTap()
        {
            return false;
        }

        public static bool DisableMultiTap()
        {
            return false;
        }

        /// <summary>Sounds the buzzer: <paramref name="frequence"/> in Hz for <paramref name="duration"/> ms.</summary>
        public static void Beep(uint frequence, uint duration)
        {
            try
            {
                Console.Beep((int)Math.Min(Math.Max(frequence, 37u), 32767u), (int)Math.Min(duration, int.MaxValue));
            }
            catch (Exception e)
            {
                log?.Info(e);
            }
        }

        /// <summary>Sets the mode of panel serial port <paramref name="comPortIndex"/> (1 based); a desktop has no such port.</summary>
        public static bool SetComPortMode(int comPortIndex, PortModeType portModeType)
        {
            log?.Info(new NotSupportedException(string.Format("COM port {0} has no selectable mode ({1}) on this machine.", comPortIndex, portModeType)));
            return false;
        }

        /// <summary>Sets the mode of the open serial port <paramref name="handle"/>; a desktop port has no 422/485 switch.</summary>
        public static bool SetPort422Mode(IntPtr handle, PortModeType portModeType)
        {
            log?.Info(new NotSupportedException(string.Format("The serial port has no selectable mode ({0}) on this machine.", portModeType)));
            return false;
        }
    }
}
