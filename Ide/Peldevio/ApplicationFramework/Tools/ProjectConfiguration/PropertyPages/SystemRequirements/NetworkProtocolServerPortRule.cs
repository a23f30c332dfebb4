/*
 * Validates text typed as a TCP server port or port range. The input must match a shared regular
 * expression, and the start port must parse as an unsigned 16-bit value other than zero. When the
 * regex also captures an end-of-range group, that end value must be strictly greater than the
 * start. Every failure returns a ValidationResult carrying a localized message.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Resources.Texts;
using TcpServerPortUtility = Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements.TcpServerPortUtility;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal class NetworkProtocolServerPortRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (!(value is string textValue))
            {
                return Invalid();
            }

            var match = TcpServerPortUtility.PortsRegex.Match(textValue);
            if (!match.Success)
            {
                return Invalid();
            }

            // ushort.TryParse rejects text above 65535, such as "70000". Zero parses successfully,
            // so it is rejected separately, which leaves 1 to 65535 as the accepted range.
            if (!ushort.TryParse(match.Groups[TcpServerPortUtility.GroupNameTcpServerPort].Value, out var serverPort) ||
                serverPort == 0)
            {
                return Invalid();
            }

            var serverPortEndOfRange = match.Groups[TcpServerPortUtility.GroupNameEndOfRange];
            // When no end group is captured, the input is a single port and is already valid.
            return !serverPortEndOfRange.Success ? ValidationResult.ValidResult : ServerPortEndOfRange(serverPortEndOfRange.Value, serverPort);
        }

        private static ValidationResult Invalid() =>
            new ValidationResult(false, TextsIde.SystemRequirements_InputTextNotValidPortNumber);

        private static ValidationResult ServerPortEndOfRange(string endOfRangeText, ushort serverPort)
        {
            // An end value that will not fit in a ushort gets the generic invalid-port message,
            // not the range message.
            if (!ushort.TryParse(endOfRangeText, out var serverPortEndOfRange))
            {
                return Invalid();
            }

            // With a start of 8080, an end of 8090 passes, while an end of 8080 fails because the
            // values are equal. The failure message is formatted with both numbers.
            return serverPortEndOfRange > serverPort ? ValidationResult.ValidResult :
                new ValidationResult(false, string.Format(TextsIde.SystemRequirements_EndOfRangeMustBeGreaterThanBeginning,
                    serverPort, serverPortEndOfRange));
        }
    }
}
