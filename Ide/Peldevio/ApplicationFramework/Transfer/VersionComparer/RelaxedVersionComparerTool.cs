/*
 * Loosens how versions are compared during transfer when licensed features allow it. The tool
 * registers two features and, on init, replaces the IVersionComparer that VersionComparerTool
 * registered. With MajorMinorVersionControlFeature active, only the major and minor numbers must
 * match. With RelaxedDownloadControlFeature active, every pair matches. For the "vNext" brand, the
 * IVNextVersionComparer service is replaced the same way with that namespace's own comparers.
 */
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Tools;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Transfer.Feature;
using Peldevio.ApplicationFramework.Tools.Transfer.VersionComparer;
using Peldevio.ApplicationFramework.Tools.Transfer.VersionComparer.VNextVersionComparer;

namespace Peldevio.ApplicationFramework.Transfer.VersionComparer
{
    /// <summary>
    /// PeldevioTool for relaxed version control for IDE.
    /// </summary>
    [PeldevioTool]
    [DependentUpon(typeof(VersionComparerTool))]
    class RelaxedVersionComparerTool : ToolBaseIde
    {
        private readonly ILazy<IFeatureSecurityServiceIde> m_FeatureSecurityService;
        private readonly ILazy<IBrandService> m_BrandService;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RelaxedVersionComparerTool()
            : this(GetServiceLazy<IFeatureSecurityServiceIde>(), GetServiceLazy<IBrandService>())
        {
        }

        /// <summary>
        /// Constructor for the RelaxedVersionTool.
        /// </summary>
        /// <param name="featureSecurityService">Instance of FeatureSecurityService.</param>
        /// <param name="brandService">Instance of BrandService.</param>
        private RelaxedVersionComparerTool(ILazy<IFeatureSecurityServiceIde> featureSecurityService, ILazy<IBrandService> brandService)
        {
            m_FeatureSecurityService = featureSecurityService;
            m_BrandService = brandService;
        }

        /// <summary>
        /// RegistersFeature.
        /// </summary>
        protected override void RegisterFeatureAccess()
        {
            // Adds the two features to those of the base tool, and Init then asks whether each is
            // activated.
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new MajorMinorVersionControlFeature());
            RegisterFeatureAccess(new RelaxedDownloadControlFeature());
        }

        /// <summary>
        /// Inits the RelaxedVersionTool.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            // The two checks run in sequence and both can replace the comparer, so when both
            // features are active the always-true comparer wins. Example: with both on, versions
            // 1.2.3 and 2.0 still match.
            if (m_FeatureSecurityService.Value.IsActivated<MajorMinorVersionControlFeature>())
            {
                ReplaceService<IVersionComparer>(new MajorMinorVersionComparer());
            }

            if (m_FeatureSecurityService.Value.IsActivated<RelaxedDownloadControlFeature>())
            {
                ReplaceService<IVersionComparer>(new AlwaysTrueVersionComparer());
            }
            // Runs after the general comparer has been chosen, and does nothing unless the brand
            // name is exactly "vNext".
            VNextServices();
        }

        /// <summary>
        /// sets the VNextServices.
        /// </summary>
        private void VNextServices()
        {
            if (m_BrandService.Value.BrandName == "vNext")
            {
                if (m_FeatureSecurityService.Value.IsActivated<MajorMinorVersionControlFeature>())
                {
                    // Fully qualified because this namespace has its own
                    // MajorMinorVersionComparer. The same precedence applies here: when both
                    // features are active, the always-true comparer replaces this one.
                    ReplaceService<IVNextVersionComparer>(new Peldevio.ApplicationFramework.Tools.Transfer.VersionComparer.VNextVersionComparer.MajorMinorVersionComparer());
                }

                if (m_FeatureSecurityService.Value.IsActivated<RelaxedDownloadControlFeature>())
                {
                    ReplaceService<IVNextVersionComparer>(new Peldevio.ApplicationFramework.Tools.Transfer.VersionComparer.VNextVersionComparer.AlwaysTrueVersionComparer());
                }
            }
        }
    }
}
