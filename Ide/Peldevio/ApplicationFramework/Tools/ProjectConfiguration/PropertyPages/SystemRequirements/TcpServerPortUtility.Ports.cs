using System.Text.RegularExpressions;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal static partial class TcpServerPortUtility
    {
        // Group names the system requirements generator reads ("Number", "EndOfRange").
        public const string GroupNameTcpServerPort = "Number";
        public const string GroupNameEndOfRange = "EndOfRange";

        /// <summary>
        /// One server port or a range of them ("8000" or "8000-8100"); the numbers are checked by the callers.
        /// </summary>
        public static readonly Regex PortsRegex =
            new Regex(
                @"^\s*(?<" + GroupNameTcpServerPort + @">\d+)\s*(" + RangeDelimiter + @"\s*(?<" + GroupNameEndOfRange + @">\d+)\s*)?$",
                RegexOptions.Compiled);
    }
}
