/*
 * Interprets IO address strings made of one to three leading digits followed by a type suffix. It
 * maps that suffix to a display format, a data source data type or an index register, and it
 * separately checks MI and AL addresses against their non-volatile ranges. Every suffix-based
 * method runs the same shared regex, so an address that doesn't start with a digit has no suffix
 * and ends at each method's default. The class keeps no state besides the compiled regex.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using System.Linq;
using System.Text.RegularExpressions;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    public static class IoAddressParser
    {
        /// <summary>
        /// Group 1 takes up to three leading digits greedily and group 2 takes the rest, which is
        /// the suffix. For "12I16" group 2 is "I16"; for "1234X" group 1 stops at "123" and group 2
        /// is "4X"; for "42" group 2 is empty.
        /// </summary>
        private static readonly Regex ioAddressRegex = new Regex(@"^(\d{1,3})(.*)");

        /// <summary>
        /// Extract display data type based from address suffex
        /// </summary>
        /// <param name="tagAddress">address</param>
        /// <returns></returns>
        public static AnalogNumericDisplayFormat GetDisplayFormat(string tagAddress, int numberOfDecimals, bool hasDecimalGainOffset = false)
        {
            string dataTypeSuffix = null;
            var match = ioAddressRegex.Match(tagAddress);
            if (match.Success)
            {
                dataTypeSuffix = match.Groups[2].Value;
            }

            // The suffix stays null only when the address has no leading digit. An all-digit
            // address gives an empty suffix, which matches no case in the switch and falls through
            // to the default.
            if (dataTypeSuffix != null)
            {
                // Case is ignored here, unlike in GetDataType. The D and L families give Decimal
                // only when decimals are set, and otherwise give Integer. The IF and IL families
                // fall back to Binary.
                switch (dataTypeSuffix.ToUpperInvariant())
                {
                    case "I8":
                    case "I16":
                    case "I32":
                        return AnalogNumericDisplayFormat.Integer;
                    case "D":
                    case "D33":
                    case "DM33":
                        return numberOfDecimals > 0 ? AnalogNumericDisplayFormat.Decimal : AnalogNumericDisplayFormat.Integer;
                    case "IF":
                    case "IF33":
                    case "IFM33":
                        return numberOfDecimals > 0 ? AnalogNumericDisplayFormat.Decimal : AnalogNumericDisplayFormat.Binary;
                    case "L":
                    case "L65":
                    case "LM65":
                        return numberOfDecimals > 0 ? AnalogNumericDisplayFormat.Decimal : AnalogNumericDisplayFormat.Integer;
                    case "IL":
                    case "IL65":
                    case "ILM65":
                        return numberOfDecimals > 0 ? AnalogNumericDisplayFormat.Decimal : AnalogNumericDisplayFormat.Binary;
                    default:
                        break;
                }
            }

            // Reached for unknown, empty or missing suffixes. For example, "7X" with 2 decimals
            // gives Decimal; with 0 decimals and no gain offset it gives Integer.
            if (hasDecimalGainOffset || numberOfDecimals > 0)
            {
                return AnalogNumericDisplayFormat.Decimal;
            }

            return AnalogNumericDisplayFormat.Integer;
        }

        /// <summary>
        /// Returns the character after an uppercase F, parsed as an integer, when the suffix is
        /// exactly two characters long and starts with F, so "10F3" gives 3. Every other address
        /// gives 0, including one with no leading digit.
        /// </summary>
        public static int GetIndexRegister(string tagAddress)
        {
            var match = ioAddressRegex.Match(tagAddress);
            if (!match.Success)
            {
                return 0;
            }

            var dataTypeSuffix = match.Groups[2].Value;
            if (!string.IsNullOrEmpty(dataTypeSuffix))
            {
                if (dataTypeSuffix.Length == 2 && dataTypeSuffix[0] == 'F')
                {
                    return int.Parse(dataTypeSuffix.Substring(1));
                }
            }

            return 0;
        }

        /// <summary>
        /// Extract data source data type based from address suffex
        /// </summary>
        /// <param name="tagAddress"></param>
        /// <returns></returns>
        public static BEDATATYPE GetDataType(string tagAddress)
        {
            string dataTypeSuffix = GetDataTypeSuffix(tagAddress);
            if (dataTypeSuffix != null)
            {
                // Unlike GetDisplayFormat, this match is case-sensitive, so "12i16" maps to UNDEF.
                // Unlisted, empty and null suffixes all end at UNDEF.
                switch (dataTypeSuffix)
                {
                    // Short addresses
                    case "X":
                        return BEDATATYPE.BOOL;
                    case "B":
                        return BEDATATYPE.BYTE;
                    // Long Addresses
                    case "I8":
                        return BEDATATYPE.SINT8;
                    case "I16":
                        return BEDATATYPE.SINT16;
                    case "I32":
                        return BEDATATYPE.SINT32;
                    case "I16R":
                        return BEDATATYPE.SINT16_R;
                    case "IF":
                    case "IFM33":
                        return BEDATATYPE.BINARY_BITS;
                    case "DM33":
                    case "D33":
                        return BEDATATYPE.FLOAT;
                    case "GF32":
                    case "GD32":
                    case "G33":
                        return BEDATATYPE.GRAY_BCD_32;
                    case "L65":
                    case "LM65":
                        return BEDATATYPE.FLOAT;
                    default:
                        break;
                }
            }
            return BEDATATYPE.UNDEF;
        }

        /// <summary>
        /// Extract data type suffix from address
        /// </summary>
        /// <param name="tagAddress"></param>
        /// <returns></returns>
        public static string GetDataTypeSuffix(string tagAddress)
        {
            string dataTypeSuffix = null;
            var match = ioAddressRegex.Match(tagAddress);
            if (match.Success)
            {
                dataTypeSuffix = match.Groups[2].Value;
            }
            // Returns null when there is no leading digit and an empty string when the address is
            // only digits, so callers have to handle both.
            return dataTypeSuffix;
        }

        /// <summary>
        /// Is address non volatile.
        /// </summary>
        /// <param name="address">Address.</param>
        /// <returns>True if address is non volatile.</returns>
        public static bool IsAddressNonVolatile(string address)
        {
            // Only addresses beginning with MI or AL can be non-volatile, and the number is read
            // from the third character onward.
            if (!address.StartsWith("MI") && !address.StartsWith("AL"))
            {
                return false;
            }

            int addrValue;
            // A failed parse leaves addrValue at 0, which lies outside both ranges, so an address
            // like "MIx" reports false.
            int.TryParse(address.Substring(2), out addrValue);

            if (address.StartsWith("MI"))
            {
                // Non valotle MI1-MI64
                return addrValue >= 1 && addrValue <= 64;
            }

            // Non valotle AL1-AL5000
            return addrValue >= 1 && addrValue <= 5000;
        }
    }
}
