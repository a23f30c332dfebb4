/*
 * Converts between the text forms of serial port names and line modes and the ComPort, PortMode
 * and PortModeType enums. Each method is a standalone lookup with no shared state, so calls can be
 * made in any order. Every method returns a fixed fallback instead of throwing when its input is
 * not one it lists, so callers cannot tell an unrecognised input from that fallback.
 */
using BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.ComPorts
{
    public class ComPortHelper
    {
        /// <summary>
        /// Matching is exact and case-sensitive, so "com1", " COM1", null and unlisted ports such
        /// as "COM6" all fall through to Com1, the same result as a real "COM1".
        /// </summary>
        public ComPort ConvertFromComStringToComPortEnum(string comPortAsString)
        {
            if (comPortAsString == "COM1")
            {
                return ComPort.Com1;
            }

            if (comPortAsString == "COM2")
            {
                return ComPort.Com2;
            }

            if (comPortAsString == "COM3")
            {
                return ComPort.Com3;
            }

            if (comPortAsString == "COM4")
            {
                return ComPort.Com4;
            }

            if (comPortAsString == "COM5")
            {
                return ComPort.Com5;
            }

            if (comPortAsString == "COM8")
            {
                return ComPort.Com8;
            }

            return ComPort.Com1;
        }

        /// <summary>
        /// The result is the port's position in the list, not its port number: Com8 gives 6. Any
        /// other enum value returns 1, the same as Com1.
        /// </summary>
        public int ConvertFromComPortEnumToComPortIndex(ComPort comPort)
        {
            switch (comPort)
            {
                case ComPort.Com1:
                    return 1;
                case ComPort.Com2:
                    return 2;
                case ComPort.Com3:
                    return 3;
                case ComPort.Com4:
                    return 4;
                case ComPort.Com5:
                    return 5;
                case ComPort.Com8:
                    return 6;
            }

            return 1;
        }

        /// <summary>
        /// For the six listed ports this is the inverse of ConvertFromComStringToComPortEnum; any
        /// other value yields "COM1".
        /// </summary>
        public string ConvertFromComPortEnumToComString(ComPort comPort)
        {
            switch (comPort)
            {
                case ComPort.Com1:
                    return "COM1";
                case ComPort.Com2:
                    return "COM2";
                case ComPort.Com3:
                    return "COM3";
                case ComPort.Com4:
                    return "COM4";
                case ComPort.Com5:
                    return "COM5";
                case ComPort.Com8:
                    return "COM8";
            }

            return "COM1";
        }

        /// <summary>
        /// Both spellings, with and without the hyphen, are accepted, but matching is
        /// case-sensitive; null, lowercase or other text returns NotSupported.
        /// </summary>
        public PortMode ConvertPortModeStringToPortModeEnum(string portModeAsString)
        {
            switch (portModeAsString)
            {
                case "RS232":
                case "RS-232":
                    return PortMode.RS232;
                case "RS458":
                case "RS-458":
                    return PortMode.Rs458;
                case "RS4852LW":
                case "RS485-2LW":
                    return PortMode.Rs4852Lw;
                case "RS485":
                case "RS-485":
                    return PortMode.Rs485;
            }

            return PortMode.NotSupported;
        }

        /// <summary>
        /// Emits the hyphenated spelling, except that Rs4852Lw becomes "RS485-2LW"; each result fed
        /// back into ConvertPortModeStringToPortModeEnum returns the same enum value. NotSupported
        /// and unlisted values give an empty string.
        /// </summary>
        public string ConvertPortModeEnumToPortModeString(PortMode portMode)
        {
            switch (portMode)
            {
                  case PortMode.RS232:
                    return "RS-232";
                  case PortMode.Rs458:
                    return "RS-458";
                  case PortMode.Rs4852Lw:
                    return "RS485-2LW";
                  case PortMode.Rs485:
                    return "RS-485";
                  case PortMode.NotSupported:
                    return string.Empty;
            }
            return string.Empty;
        }
        /// <summary>
        /// NotSupported and any unlisted value fall back to RS4852LW rather than to a distinct
        /// "unsupported" value.
        /// </summary>
        public PortModeType ConvertPortModeEnumToPortModeType(PortMode portMode)
        {
            switch (portMode)
            {
                case PortMode.RS232:
                    return PortModeType.RS232;
                case PortMode.Rs458:
                    return PortModeType.RS458;
                case PortMode.Rs4852Lw:
                    return PortModeType.RS4852LW;
                case PortMode.Rs485:
                    return PortModeType.RS485;
            }
            return PortModeType.RS4852LW;
        }

    }
}
