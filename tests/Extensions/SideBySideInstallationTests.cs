using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.CustomerExtensions.SideBySideInstallation;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.TargetManager;
using Peldevio.ApplicationFramework.Tools.Registration;
using Tests.CoreParts;
using Xunit;

namespace Tests.Extensions
{
    [Collection(ServiceContainerCollection.Name)]
    public class SideBySideInstallationTests
    {
        /// <summary>
        /// The IDE's feature phase registers the side-by-side installation info feature with the IDE's feature
        /// security manager, whose licence resolver asks the registration service (no licence server here): while
        /// the feature is not granted, the tool's run watches no project.
        /// </summary>
        [Fact]
        public void TheCheckWatchesNoProjectWhileItsLicensedFeatureIsNotGranted()
        {
            ServiceContainerCF.Instance.Clear();
            var ide = typeof(TargetServiceIde).Assembly;
            var catalog = (ComposablePartCatalog)System.Activator.CreateInstance(ide.GetType("TypeArrayCatalog", true), new object[] { new[]
            {
                ide.GetType("FeatureSecurityManager", true), typeof(TargetServiceIde),
                ide.GetType("Peldevio.ApplicationFramework.Tools.Security.Feature.FeatureServiceXmlPathProvider", true),
                ide.GetType("Peldevio.ApplicationFramework.Tools.Security.Feature.NoneSecurityLevelSecuredFeatureManagementIde", true),
                ide.GetType("Peldevio.ApplicationFramework.Tools.Security.Feature.EmsSecuredFeatureAccessResolver", true),
            } });
            var security = new CompositionContainer(catalog).GetExportedValue<IFeatureSecurityServiceIde>();
            ServiceContainerCF.Instance.AddService(typeof(IFeatureSecurityServiceIde), security);
            ServiceContainerCF.Instance.AddService(typeof(IFeatureSecurityService), security);
            typeof(PeldevioApplicationDT).GetField("m_BrandService", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            ServiceContainerCF.Instance.AddService(typeof(IBrandServiceIde), new ServiceDouble<IBrandServiceIde>()
                .On("get_RegistrationCodeSeed", a => "seed").On("get_ProductFeatureId", a => 7).Service);
            ServiceContainerCF.Instance.AddService(typeof(IRegistrationService), new RegistrationService());

            var tool = new SideBySideInstallationInfoToolIde();
            ((IToolIde)tool).RegisterFeatureAccess();
            ((ITool)tool).Init();
            Assert.True(security.FeatureExists<SideBySideInstallationInfoFeature>());

            // No project manager is registered here: a run that watched the project would throw reaching for it.
            Assert.Null(Record.Exception(() => ((ITool)tool).Run()));
        }
    }
}
