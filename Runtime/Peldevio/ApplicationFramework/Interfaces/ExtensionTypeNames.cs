namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Names of Extensions used in the application, to be centrally defined
    /// </summary>
    public class ExtensionTypeNames
    {
        /// <summary>
        /// Assembly-qualified type name, so the version, culture and token parts must match the
        /// built ExtensionsCF assembly exactly for the type to resolve.
        /// </summary>
        public const string ExtendedLicenseServiceCF = "Peldevio.ApplicationFramework.CustomerExtensions.ExtendedDemoTime.License.ExtendedDemoTimeLicenseServiceCF, " +
                      "ExtensionsCF, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
    }
}
