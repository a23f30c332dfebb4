using System;
using Core.Api.Feature;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.About;
using StoreSoftwareManagerLibrary;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeTools
{
    /// <summary>
    /// The About box's view model formats its version, build, latest-version and title texts with the
    /// texts TextsIde holds.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class AboutServiceTests : IDisposable
    {
        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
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

            Assert.Equal("AboutBox_Version: 2.1", viewModel.InstalledVersion);
            Assert.Equal("AboutBox_Build: 2.1.0.7", viewModel.InstalledBuild);
            Assert.Equal("AboutBox_LatestVersion: Studio 2.2", viewModel.LatestVersion);
            Assert.Equal("About Studio", viewModel.WindowTitle);
        }
    }
}
