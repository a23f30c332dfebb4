namespace Peldevio.ApplicationFramework.Tools.Security.CrossReferences
{
    /// <summary>
    /// Category names of the security cross references.
    /// </summary>
    internal static class CrossReferenceEventTypes
    {
        /// <summary>
        /// Category of the required-security-group references; the security designer view reads
        /// the references of this same category ("SecurityGroup").
        /// </summary>
        public const string SecurityGroups = "SecurityGroup";
    }
}
