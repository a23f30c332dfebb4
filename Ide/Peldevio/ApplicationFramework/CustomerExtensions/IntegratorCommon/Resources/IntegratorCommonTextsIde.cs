namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorCommon.Resources
{
    /// <summary>
    /// Texts of the integrator features. No resource in the repository holds them: each text is its own name.
    /// </summary>
    public static class IntegratorCommonTextsIde
    {
        public static string CATCustomerFeature_FriendlyName => nameof(CATCustomerFeature_FriendlyName);

        public static string CATDeveloperFeature_FriendlyName => nameof(CATDeveloperFeature_FriendlyName);

        public static string IntegratorTemplateFeature_FriendlyName => nameof(IntegratorTemplateFeature_FriendlyName);

        public static string IntegratorTemplateFeature_Description => nameof(IntegratorTemplateFeature_Description);

        public static string IntegratorExtensionFeature_FriendlyName => nameof(IntegratorExtensionFeature_FriendlyName);

        public static string IntegratorExtensionFeature_Description => nameof(IntegratorExtensionFeature_Description);

        public static string IntegratorServiceToolFeature_FriendlyName => nameof(IntegratorServiceToolFeature_FriendlyName);

        public static string IntegratorServiceToolFeature_Description => nameof(IntegratorServiceToolFeature_Description);
    }
}
