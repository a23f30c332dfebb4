/*
 * Decides, per target platform, whether a reflected type or member counts as a "gap" that system
 * generation should hide. The gap flags come first from a VNextGapAttribute read from the member's
 * metadata. Failing that, they come from per-type overrides registered through SetGapForType. The
 * active platform then picks the WPF flag or the WinForms flag. When the disable-gaps-filtering
 * feature is active, every answer is false. The class also hands its brand, feature and target
 * providers back to setup callers.
 */
using System;
using System.Reflection;

using Core.Api.Utilities;

using Peldevio.ApplicationFramework.Attributes;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools
{
    internal sealed class SystemGenerationService : Interfaces.ISystemGenerationService, ISystemGenerationServiceSetup
    {
        private readonly IBrandProvider brandProvider;
        private readonly IFeatureProvider featureProvider;
        private readonly ITargetProvider targetProvider;
        /// <summary>
        /// Overrides registered at runtime, keyed by type. They are consulted only when the type
        /// carries no attribute of its own, and the first registration for a type wins.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Type, VNextGapAttribute> overrides = new System.Collections.Generic.Dictionary<Type, VNextGapAttribute>();

        internal SystemGenerationService(IBrandProvider brandProvider, IFeatureProvider featureProvider, ITargetProvider targetProvider)
        {
            Assert.IsNotNull(brandProvider, ToolsStringResources.SystemGenerationServiceNoBrandService);

            Assert.IsNotNull(featureProvider, ToolsStringResources.SystemGenerationServiceNoFeatureService);

            Assert.IsNotNull(targetProvider, ToolsStringResources.SystemGenerationServiceNoTargetService);

            this.brandProvider = brandProvider;

            this.featureProvider = featureProvider;

            this.targetProvider = targetProvider;
        }

        /// <summary>
        /// Adapts the IDE services into the provider interfaces that the main constructor checks
        /// and stores.
        /// </summary>
        internal SystemGenerationService(ILazy<Interfaces.IBrandService> brandService, Core.Api.Feature.IFeatureSecurityServiceIde featureService, ILazy<Core.Api.ProjectTarget.ITargetService> targetService) : this((IBrandProvider)new BrandServiceToProviderWrapper(brandService),
                                                                                                                                                                                                                           (IFeatureProvider)new FeatureServiceToProviderWrapper(featureService),
                                                                                                                                                                                                                           (ITargetProvider)new TargetServiceToProviderWrapper(targetService))
        {
        }

        #region Nested Types

        /// <summary>
        /// Marker type flagged as a gap on both platforms. IsSystemHidingGaps asks about it, so its
        /// answer reduces to whether gap filtering is active.
        /// </summary>
        [VNextGap(true, true)]
        private sealed class HasGapsImpl
        {
        }

        #endregion Nested Types

        private bool IsGap(MemberInfo subject)
        {
            var attribute = GetGapAttribute(subject);

            return attribute != null ? attribute.WpfIsGap : false;
        }

        private bool IsGapForWinForms(MemberInfo subject)
        {
            var attribute = GetGapAttribute(subject);

            return attribute != null ? attribute.WinFormsIsGap : false;
        }

        private VNextGapAttribute FindGapOnSubject(MemberInfo subject)
        {
            // CustomAttributeData reads the attribute's constructor arguments from metadata
            // without running its constructor. A fresh VNextGapAttribute is then built from the
            // first two arguments, the WPF flag and then the WinForms flag.
            var customAttributes = CustomAttributeData.GetCustomAttributes(subject);

            // Matches the exact attribute type only, so a subclass of VNextGapAttribute is not
            // found here.
            var customAttribute = System.Linq.Enumerable.FirstOrDefault(customAttributes, (attribute) => attribute.AttributeType == typeof(VNextGapAttribute));

            if (customAttribute != null && customAttribute.ConstructorArguments != null)
            {
                var constructorArgument = customAttribute.ConstructorArguments[0];

                var isGapForWpf = (bool)constructorArgument.Value;

                constructorArgument = customAttribute.ConstructorArguments[1];

                var isGapForWinForms = (bool)constructorArgument.Value;

                return new VNextGapAttribute(isGapForWpf, isGapForWinForms);
            }

            return null;
        }

        private VNextGapAttribute FindGapOverride(MemberInfo subject)
        {
            VNextGapAttribute result = null;

            // Overrides are keyed by Type, so members such as methods or properties never get one.
            if (subject is Type type)
            {
                overrides.TryGetValue(type, out result);
            }

            return result;
        }

        private VNextGapAttribute GetGapAttribute(MemberInfo subject)
        {
            var result = FindGapOnSubject(subject);

            // An attribute on the subject takes precedence over any registered override.
            if (result == default)
            {
                result = FindGapOverride(subject);
            }

            return result;
        }

        private bool IsSubjectConsideredGap(MemberInfo subject)
        {
            // With the disable feature active, nothing is treated as a gap, whatever the
            // attributes or overrides say.
            if (featureProvider.IsDisableGapsFilteringFeatureActivated == true)
            {
                return false;
            }

            // Any platform other than WPF uses the WinForms flag. If neither the attribute nor an
            // override supplies flags, the result is false.
            if (targetProvider.PlatformID == Core.Api.Platform.TargetPlatform.WpfApplication)
            {
                return IsGap(subject);
            }
            else
            {
                return IsGapForWinForms(subject);
            }
        }

        #region Interfaces

        bool Interfaces.ISystemGenerationService.IsSubjectConsideredGap(MemberInfo subject)
        {
            return IsSubjectConsideredGap(subject);
        }

        bool Interfaces.ISystemGenerationService.IsSystemHidingGaps()
        {
            return IsSubjectConsideredGap(typeof(HasGapsImpl));
        }

        void ISystemGenerationServiceSetup.SetGapForType(string assemblyQualifiedTypeName, bool isWpfGap, bool isWinFormsGap)
        {
            // A registration with both flags false is dropped, since a missing entry already means
            // no gap.
            if (isWpfGap == false && isWinFormsGap == false)
            {
                return;
            }

            // Type.GetType returns null for a name it cannot resolve, and that case is silently
            // ignored.
            var type = Type.GetType(assemblyQualifiedTypeName);

            if (type == default)
            {
                return;
            }

            var alreadyRegistered = overrides.TryGetValue(type, out var _);

            if (!alreadyRegistered)
            {
                var attribute = new VNextGapAttribute(isWpfGap, isWinFormsGap);

                overrides.Add(type, attribute);
            }
        }

        ITargetProvider ISystemGenerationServiceSetup.GetTargetProvider()
        {
            return targetProvider;
        }

        IFeatureProvider ISystemGenerationServiceSetup.GetFeatureProvider()
        {
            return featureProvider;
        }

        IBrandProvider ISystemGenerationServiceSetup.GetBrandProvider()
        {
            return brandProvider;
        }

        #endregion Interfaces
    }
}
