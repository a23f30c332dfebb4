namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    /// <summary>
    /// Cross reference areas the project validators read.
    /// </summary>
    internal static class BuildManagerConstants
    {
        /// <summary>
        /// Area of the required-security-group references (the category the security cross
        /// reference finder writes them under).
        /// </summary>
        public const string SecurityAreaId = Security.CrossReferences.CrossReferenceEventTypes.SecurityGroups;
    }
}
