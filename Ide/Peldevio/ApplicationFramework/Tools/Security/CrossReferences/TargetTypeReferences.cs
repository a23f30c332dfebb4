namespace Peldevio.ApplicationFramework.Tools.Security.CrossReferences
{
    /// <summary>
    /// Names the security group cross references are filed and targeted under.
    /// </summary>
    internal static class TargetTypeReferences
    {
        /// <summary>
        /// Prefix of the target of a required-security-groups reference, followed by the property
        /// name (as the function key finder writes "SecurityProperties." + the property name).
        /// </summary>
        public const string SecurityGroupProperty = "SecurityProperties.";

        /// <summary>
        /// Category of the security group references (the one the security designer view reads).
        /// </summary>
        public const string SecurityGroupCategory = CrossReferenceEventTypes.SecurityGroups;
    }
}
