namespace Peldevio.ApplicationFramework.Tools.Script
{
    /// <summary>
    /// The package's texts the script parser service names in its assertions.
    /// </summary>
    internal static class _Package_
    {
        internal static class Resources
        {
            internal const string PleaseReport = "PleaseReport";
        }
    }
}
