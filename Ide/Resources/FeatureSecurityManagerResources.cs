namespace Resources
{
	/// <summary>
	/// The feature security manager's messages and the feature property it follows.
	/// </summary>
	internal static class FeatureSecurityManagerResources
	{
		/// <summary>
		/// The feature property that holds (and announces) whether a feature is enabled.
		/// </summary>
		internal const string FEATURESECURITYTOOLCF_CAPACITY_PROPERYNAME = "IsEnabled";

		internal const string FEATURESECURITYTOOLCF_EXCPETION_ACCESSDENIED = "FEATURESECURITYTOOLCF_EXCPETION_ACCESSDENIED";

		internal const string FEATURESECURITYTOOLCF_ERROR_TYPEISFEATURE = "FEATURESECURITYTOOLCF_ERROR_TYPEISFEATURE";

		internal const string DEFAULTSECUREDFEATUREMANAGEMENT_ERROR_MISSING_SECUREDFEATUREACCESSRESOLVER = "DEFAULTSECUREDFEATUREMANAGEMENT_ERROR_MISSING_SECUREDFEATUREACCESSRESOLVER";
	}
}
