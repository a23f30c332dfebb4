using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Tools.vNext
{
    /// <summary>
    /// Implementation of <see cref="ISystemGenerationService"/>
    /// </summary>
    internal sealed class SystemGenerationService 
        : ISystemGenerationService
        , ISystemGenerationServiceSetup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemGenerationService"/> class.
        /// </summary>
        /// <param name="pBrandService">Brand service instance.</param>
        /// <param name="pFeatureSecurityServiceIde">Feature security service instance.</param>
        /// <param name="pTargetService">Target service instance.</param>
        internal SystemGenerationService( 
            ILazy<IBrandService> pBrandService, 
            IFeatureSecurityServiceIde pFeatureSecurityServiceIde,
            ILazy<ITargetService> pTargetService)
          : this(
                new BrandServiceToProviderWrapper(pBrandService),
                new FeatureServiceToProviderWrapper(pFeatureSecurityServiceIde),
                new TargetServiceToProviderWrapper(pTargetService))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemGenerationService"/> class.
        /// </summary>
        /// <param name="pBrandProvider">Brand service instance.</param>
        /// <param name="pFeatureProvider">Feature service instance.</param>
        /// <param name="pTargetProvider">Target service instance.</param>
        internal SystemGenerationService( 
            IBrandProvider pBrandProvider, 
            IFeatureProvider pFeatureProvider,
            ITargetProvider pTargetProvider)
        {
            // A null provider would surface later as a null reference on first query; asserting
            // here reports the missing dependency at construction.
            Assert.IsNotNull(pBrandProvider, "pBrandProvider");
            Assert.IsNotNull(pFeatureProvider, "pFeatureProvider");
            Assert.IsNotNull(pTargetProvider, "pTargetProvider");

            _mBrandProvider = pBrandProvider;
            _mFeatureProvider = pFeatureProvider;
            _mTargetProvider = pTargetProvider;
        }

        /// <summary>
        /// Determines if code-generation represent a gap for the WINDOWS system.
        /// </summary>
        /// <param name="pMemberInfo">The member info.</param>
        /// <returns>
        /// true if the code-generation of the specified target platform system subject is gap.
        /// </returns>
        private bool isSubjectConsideredGap ( MemberInfo pMemberInfo )
        {
            VNextGapAttribute vNextGapAttribute = getVNextGapAttribute ( pMemberInfo );
            return vNextGapAttribute != null
                && vNextGapAttribute.WpfIsGap;
        }

        /// <summary>
        /// Determines if code-generation represent a gap for the WinForms system.
        /// </summary>
        /// <param name="pMemberInfo">The member info.</param>
        /// <returns>
        /// true if the code-generation of the specified target platform system subject is gap.
        /// </returns>
        private bool isWinfFormsSubjectConsideredGap ( MemberInfo pMemberInfo )
        {
            VNextGapAttribute vNextGapAttribute = getVNextGapAttribute ( pMemberInfo );
            return vNextGapAttribute != null
                && vNextGapAttribute.WinFormsIsGap;
        }

        /// <summary>
        /// Returns the vNext gap attrubute.
        /// </summary>
        /// <param name="pMemberInfo">The member info.</param>
        private VNextGapAttribute getVnextGapFromCustomAttribute ( MemberInfo pMemberInfo )
        {
            // Reads attribute metadata without instantiating the attribute, so only the
            // constructor arguments are visible, not any properties set after construction.
            IList<CustomAttributeData> vCustomAttributeDatas = CustomAttributeData.GetCustomAttributes( pMemberInfo );
            CustomAttributeData vFirstVnextAttribute = vCustomAttributeDatas.FirstOrDefault( pAttribute => pAttribute.AttributeType == typeof( VNextGapAttribute ) );
            // No declared attribute yields null, which lets the caller fall back to gaps
            // registered at runtime through SetTypeGaps.
            if (vFirstVnextAttribute?.ConstructorArguments is null)
            {
                return null;
            }

            // Relies on the constructor taking the WPF flag first and the WinForms flag second, as
            // on HasGapsImpl; a different constructor shape would throw here or swap the flags.
            var vWpfGap = vFirstVnextAttribute.ConstructorArguments[0];
            var vWinfGap = vFirstVnextAttribute.ConstructorArguments[1];
            // Assume it is well generated.
            bool vWpfIsGap = (bool)vWpfGap.Value;
            bool vWinfIsGap = (bool)vWinfGap.Value;

            return new VNextGapAttribute( vWpfIsGap, vWinfIsGap );
        }

        /// <summary>
        /// Retrieves VNextGapAttribute for a given member. 
        /// </summary>
        /// <param name="pMemberInfo">The member info.</param>
        private VNextGapAttribute getVnextGapFromMemberInfo ( MemberInfo pMemberInfo )
        {
            VNextGapAttribute vNextGapAttribute = null;
            // Runtime registrations are keyed by Type only, so any other kind of member never
            // finds one.
            if ( pMemberInfo is Type vType )
            {
                this.mIsSystemHidingGaps.TryGetValue ( vType, out VNextGapAttribute vFoundAttribute );
                vNextGapAttribute = vFoundAttribute;
            }
            return vNextGapAttribute;
        }

        /// <summary>
        /// Returns attribute for a member by checking custom attribute or attribute specified at runtime.
        /// </summary>
        /// <param name="pMemberInfo">The member info.</param>
        /// <returns>The vnext gap attribute.</returns>
        private VNextGapAttribute getVNextGapAttribute ( MemberInfo pMemberInfo )
        {
            // A declared attribute always wins; a runtime entry for the same type is consulted
            // only when the type carries no attribute.
            VNextGapAttribute  vVNextGapAttribute =  getVnextGapFromCustomAttribute ( pMemberInfo );
            if ( vVNextGapAttribute == null )
            {
                vVNextGapAttribute = getVnextGapFromMemberInfo ( pMemberInfo );
            }
            return vVNextGapAttribute;
        }

        /// <summary>
        /// Determines if code-generation represent a gap for the specified target platform.
        /// </summary>
        /// <param name="pMemberInfo">Element to check</param>
        /// <returns>
        /// true if the code-generation of the specified target platform system subject is gap.
        /// </returns>
        private bool isGapConsideredToBeImplemented ( MemberInfo pMemberInfo )
        {
            // Any brand other than the public one, compared ignoring case, never reports gaps,
            // whatever the member says.
            bool vIsNotPublicLibrary = !_mBrandProvider.BrandName.EqualsIgnoreCase ( ApplicationConstants.PUBLIC_BRAND_NAME );
            bool vIsGapsFilteringFeatureActivated = _mFeatureProvider.IsDisableGapsFilteringFeatureActivated;

            // Either condition switches gap filtering off entirely, before the platform or the
            // member is even looked at.
            if ( vIsNotPublicLibrary || vIsGapsFilteringFeatureActivated )
            {
                return false;
            }
            else if ( _mTargetProvider.PlatformID == TargetPlatform.Windows )
            {
                return isSubjectConsideredGap ( pMemberInfo );
            }
            else
            {
                return isWinfFormsSubjectConsideredGap ( pMemberInfo );
            }
        }

        bool ISystemGenerationService.IsSubjectConsideredGap( MemberInfo memberInfo )
        {
            return this.isGapConsideredToBeImplemented( memberInfo );
        }

        bool ISystemGenerationService.IsSystemHidingGaps()
        {
            // HasGapsImpl is a gap on both platforms, so this reports whether gap filtering is
            // active at all for the current brand, feature and target.
            return this.isGapConsideredToBeImplemented ( typeof( HasGapsImpl ) );
        }

        /// <summary>
        /// Method to determine if C# Conversion rule uses .Net core sdk.
        /// </summary>
        bool ISystemGenerationService.UseNetCoreSdk()
        {
            // Unlike the gap check, this comparison is case-sensitive.
            return _mBrandProvider.BrandName == ApplicationConstants.CEPRO_BRAND_NAME;
        }

        /// <summary>
        /// Sets the results to be returned from <see cref="ISystemGenerationService.IsSubjectConsideredGap"/> method, 
        /// for the specified parameters.
        /// </summary>
        /// <param name="pMemberInfo">Assembly-qualified name of the type to set up.</param>
        /// <param name="pIsGapForWPFConfiguration">Indicates if the specified type is gapped for WPF.</param>
        /// <param name="pIsGapForWinFormsConfiguration">Indicates if the specified type is gapped for WinForms.</param>
        void ISystemGenerationServiceSetup.SetTypeGaps ( string pMemberInfo,  bool pIsGapForWPFConfiguration, bool pIsGapForWinFormsConfiguration )
        {
            // A type gapped on neither platform is not stored, since a missing entry already means
            // no gap.
            if ( !pIsGapForWinFormsConfiguration && !pIsGapForWPFConfiguration)
            {
                return;
            }
            // Type.GetType returns null for a name it cannot resolve, so an unloaded assembly
            // silently skips the registration.
            Type vType = Type.GetType(pMemberInfo);
            if ( vType == null )
            {
                return;
            }

            // The first registration for a type is kept; later calls for the same type are ignored
            // rather than overwriting it.
            bool vTypeExist = this.mIsSystemHidingGaps.TryGetValue( vType, out VNextGapAttribute vNextGapAttribute );
            if ( vTypeExist )
            {
                return;
            }

            VNextGapAttribute vVnextGapAttribute = new VNextGapAttribute( pIsGapForWPFConfiguration,  pIsGapForWinFormsConfiguration );
            this.mIsSystemHidingGaps.Add( vType, vVnextGapAttribute );
        }

        ITargetProvider ISystemGenerationServiceSetup.GetTargetProvider()
        {
            return _mTargetProvider;
        }

        IFeatureProvider ISystemGenerationServiceSetup.GetFeatureProvider()
        {
            return _mFeatureProvider;
        }

        IBrandProvider ISystemGenerationServiceSetup.GetBrandProvider()
        {
            return _mBrandProvider;
        }

        /// <summary>
        /// Marker type that is a gap on all platforms.
        /// </summary>
        [VNextGap(wpfIsGap: true, winFormsIsGap: true)]
        private sealed class HasGapsImpl
        {

        }


        /// <summary>
        /// The brand service instance.
        /// </summary>
        private readonly IBrandProvider _mBrandProvider;

        /// <summary>
        /// The feature provider instance.
        /// </summary>
        private readonly IFeatureProvider _mFeatureProvider;

        /// <summary>
        /// The target service instance.
        /// </summary>
        private readonly ITargetProvider _mTargetProvider;

        /// <summary>
        /// A dictionary to specify if a given system element is hiding gaps by runtime. If a code generation element is not found then the element itself will be deduced.
        /// </summary>
        private readonly Dictionary<Type, VNextGapAttribute> mIsSystemHidingGaps = new Dictionary<Type, VNextGapAttribute>();
    }
}
