namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal static partial class TcpServerPortUtility
    {
        /// <summary>
        /// Separates the first and last port of a range ("8000-8100"), the dash the port range
        /// validator looks for.
        /// </summary>
        public const string RangeDelimiter = "-";
    }
}
