namespace Peldevio.ApplicationFramework.Tools.License
{
    /// <summary>
    /// Names the license tools share.
    /// </summary>
    internal static class GlobalStrings
    {
        /// <summary>
        /// Tool name; the same name the compact license tool (LicenseToolCF) gives itself.
        /// </summary>
        public const string TOOL_NAME_LICENSE = "LicenseTool";
    }
}
