namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Values the security validation shares with the runtime security manager.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Separator of the group names in a security cross reference: the comma the security
        /// manager splits a group list on (SecurityManagerToolCF.GetSecurityGroups).
        /// </summary>
        public const char CrossReferenceSeperator = ',';
    }
}
