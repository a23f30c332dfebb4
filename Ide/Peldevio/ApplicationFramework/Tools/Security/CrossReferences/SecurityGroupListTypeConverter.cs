namespace Peldevio.ApplicationFramework.Tools.Security.CrossReferences
{
    /// <summary>
    /// Text form of a list of security group names.
    /// </summary>
    internal static class SecurityGroupListTypeConverter
    {
        /// <summary>
        /// Separator between the names: the comma the security manager splits a group list on
        /// (SecurityManagerToolCF.GetSecurityGroups).
        /// </summary>
        public const char SecurityGroupSeparator = Constants.CrossReferenceSeperator;
    }
}
