using System;
using System.Collections.Generic;
using Core.Api.Feature;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeProject
{
    // Opening a project checks the features it depends on: an essential feature must be installed
    // and activated, unless it is one of the deprecated features (matched by hash, in any case);
    // features that are not essential are never asked for.
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class FeatureDependencyValidatorTests : IDisposable
    {
        public FeatureDependencyValidatorTests()
        {
            ServiceContainerCF.Instance.Clear();
        }

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void AProjectNeedingAnActiveAndADeprecatedEssentialFeatureOpensWithoutAMessage()
        {
            var activeId = Guid.NewGuid();
            var active = new ServiceDouble<ISecuredFeature>()
                .On("get_InternalId", _ => activeId)
                .On("get_RequiredSecurityLevel", _ => SecurityLevel.High).Service;
            var security = new ServiceDouble<IFeatureSecurityServiceIde>()
                .On("GetAllFeatures", _ => new IFeature[] { active })
                .On("GetAllActiveFeatures", _ => new[] { active }).Service;
            var deprecatedHash = new FeatureDependency(typeof(object), "Old", Guid.NewGuid(), true).Md5Hash;
            var deprecated = new ServiceDouble<IDeprecatedFeaturesInfo>()
                .On("get_FeatureHashes", _ => new List<string> { deprecatedHash.ToUpperInvariant() }).Service;
            var provider = new ServiceDouble<IDeprecatedFeaturesProvider>()
                .On("GetDeprecatedFeatures", _ => new List<IDeprecatedFeaturesInfo> { deprecated }).Service;
            ServiceContainerCF.Instance.AddService(typeof(IFeatureSecurityServiceIde), security);
            ServiceContainerCF.Instance.AddService(typeof(IDeprecatedFeaturesProvider), provider);
            // No message box service is registered: showing a message would throw.

            var dependencies = new List<IFeatureDependency>
            {
                new FeatureDependency(typeof(object), "Active", activeId, true),
                new FeatureDependency { FriendlyName = "Old", Md5Hash = deprecatedHash.ToLowerInvariant(), IsEssential = true, TypeOfFeature = typeof(object) },
                new FeatureDependency(typeof(object), "Optional", Guid.NewGuid(), false),
            };

            Assert.True(new FeatureDependencyValidator().CheckFeatureState(dependencies));
        }
    }
}
