using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// The setup of the system generation service.
    /// </summary>
    internal interface ISystemGenerationServiceSetup
    {
        /// <summary>
        /// Setups the system generation service with the given parameters.
        /// </summary>
        /// <param name="name">The name of the setup.</param>
        /// <param name="deprecatedThrows">If true, deprecated warning will be considered as errors.</param>
        /// <param name="ignoreSystem">If true, system files will not be generated.</param>
        void SetGapForType(string assemblyQualifiedTypeName, bool isWpfGap, bool isWinFormsGap);

        /// <summary>
        /// Gets the branding provider.
        /// </summary>
        IBrandProvider GetBrandProvider();

        /// <summary>
        /// Gets the feature provider.
        /// </summary>
        IFeatureProvider GetFeatureProvider();

        /// <summary>
        /// Gets the target provider.
        /// </summary>
        ITargetProvider GetTargetProvider();
    }


    /// <summary>
    /// Supplies the brand name used during system generation.
    /// </summary>
    public interface IBrandProvider
    {
        /// <summary>
        /// The wanted brand name
        /// </summary>
        string BrandName { get; }
    }

    /// <summary>
    /// Reports feature switches that change how system generation behaves.
    /// </summary>
    public interface IFeatureProvider
    {
        /// <summary>
        /// Know if a feature is activated
        /// </summary>
        bool IsDisableGapsFilteringFeatureActivated { get; }
    }

    /// <summary>
    /// Supplies the platform that system generation targets.
    /// </summary>
    public interface ITargetProvider
    {
        /// <summary>Gets the platform id.</summary>
        /// <value>The platform id.</value>
        TargetPlatform PlatformID { get; }
    }
}
