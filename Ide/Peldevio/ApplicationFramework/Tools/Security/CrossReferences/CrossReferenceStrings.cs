namespace Peldevio.ApplicationFramework.Tools.Security.CrossReferences
{
    /// <summary>
    /// The texts of the security settings' project item metadata.
    /// </summary>
    internal static class CrossReferenceStrings
    {
        public const string CrossReferenceSecuritySubCategory = "SecurityMetadata";
        public const string SecuritySubCategoryProjectItemMetadata = "Security";
        public const string SecurityDetailUsersConfigured = "Users configured";
        public const string SecurityDetailGroupsConfigured = "Groups configured";
        public const string SecurityDetailDomainLoginEnabled = "Domain login enabled";
        public const string SecurityDetailDomainOverridesLocalUsers = "Domain overrides local users";
        public const string MetaDataBooleanYes = "Yes";
        public const string MetaDataBooleanNo = "No";
    }
}
