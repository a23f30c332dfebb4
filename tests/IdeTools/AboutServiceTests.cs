using System;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.About;
using StoreSoftwareManagerLibrary;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeTools
{
    /// <summary>
    /// The About command asks the container for IAboutService: the About folder's tool, composed as the
    /// IDE's start composes it, registers the About box's service; the box's view model formats its
    /// version, build, latest-version and title texts.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class AboutServiceTests : IDisposable
    {
        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void TheComposedAboutToolRegistersTheAboutService()
        {
            ServiceContainerCF.Instance.Clear();
            var ide = typeof(AboutViewModel).Assembly;
            var catalog = (ComposablePartCatalog)Activator.CreateInstance(ide.GetType("TypeArrayCatalog", true),
                new object[] { new[] { ide.GetType("Peldevio.ApplicationFramework.Tools.About.FeatureConfigurationToolIde", true) } });
            var tool = new CompositionContainer(catalog).GetExportedValues<ITool>().Single();

            tool.Owner = ServiceContainerCF.Instance;
            tool.RegisterServices();

            Assert.Equal("AboutService", ServiceContainerCF.GetService<IAboutService>().GetType().Name);
        }

        [Fact]
        public void TheAboutBoxFormatsItsTexts()
        {
            ServiceContainerCF.Instance.Clear();
            var brand = new ServiceDouble<IBrandServiceIde>().On("get_Version", a => "2.1").On("get_Build", a => "2.1.0.7")
                .On("get_ExtendedDetailedProductName", a => "Studio").On("get_BrandId", a => string.Empty).Service;
            var update = new ServiceDouble<IUpdateService>()
                .On("get_LatestVersionInformation", a => new StoreSoftwareInfo("Studio 2.2", new Version(2, 2), null, null)).Service;
            var features = new ServiceDouble<IFeatureSecurityServiceIde>().On("GetAllFeaturesNotBranded", a => new IFeature[0]).Service;
            var viewModel = new AboutViewModel(new StoreSoftwareManager(new ClientInfo("25738", new Version(2, 1)), false), update, brand,
                new ServiceDouble<IRegistrationService>().Service, features,
                ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(), ServiceContainerCF.GetServiceLazy<IProjectManager>());

            Assert.Contains("2.1", viewModel.InstalledVersion);
            Assert.Contains("2.1.0.7", viewModel.InstalledBuild);
            Assert.Contains("Studio 2.2", viewModel.LatestVersion);
            Assert.Contains("Studio", viewModel.WindowTitle);
        }
    }
}
