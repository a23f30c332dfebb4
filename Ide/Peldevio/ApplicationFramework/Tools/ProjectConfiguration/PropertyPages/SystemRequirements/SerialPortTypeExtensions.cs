/*
 * Maps each SerialPortType value to a fixed text name and maps those names back to the enum.
 * ToText gives an empty string for any value outside the five named cases. FromText accepts only
 * those five exact, case-sensitive names, so the empty string from ToText cannot be read back.
 */
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// Extension methods for serialization of serial port type.
    /// </summary>
    internal static class SerialPortTypeExtensions
    {
        public static string ToText(this SerialPortType type)
        {
            string text;

            switch (type)
            {
                case SerialPortType.None:
                    text = "None";
                    break;

                case SerialPortType.RS232:
                    text = "RS232";
                    break;

                case SerialPortType.RS422:
                    text = "RS422";
                    break;

                case SerialPortType.RS422MP:
                    text = "RS422MP";
                    break;

                case SerialPortType.RS485:
                    text = "RS485";
                    break;
                // Reached for enum values outside the five named cases, which C# permits through
                // casts from integers.
                default:
                    text = "";
                    break;
            }

            return text;
        }

        /// <summary>
        /// Uses ordinal string comparison, so "rs232" or a name with surrounding spaces does not
        /// match and falls to the default case.
        /// </summary>
        public static SerialPortType FromText(string text)
        {
            SerialPortType result;

            switch (text)
            {
                case "None":
                    result = SerialPortType.None;
                    break;
                case "RS232":
                    result = SerialPortType.RS232;
                    break;
                case "RS422":
                    result = SerialPortType.RS422;
                    break;
                case "RS422MP":
                    result = SerialPortType.RS422MP;
                    break;
                case "RS485":
                    result = SerialPortType.RS485;
                    break;
                default:
                    // Throws for null, the empty string and any unknown name; callers must expect
                    // the exception.
                    throw new System.Exception();
            }

            return result;
        }
    }
}
