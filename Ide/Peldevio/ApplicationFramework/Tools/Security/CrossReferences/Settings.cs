namespace Peldevio.ApplicationFramework.Tools.Security.CrossReferences
{
    /// <summary>
    /// Settings of the security group cross references.
    /// </summary>
    internal static class Settings
    {
        /// <summary>
        /// Separator written between group names; the same one the list is parsed with.
        /// </summary>
        public const string SecurityGroupSeparator = ",";
    }
}
