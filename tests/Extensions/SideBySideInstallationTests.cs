using System.Collections.Generic;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.CustomerExtensions.SideBySideInstallation;
using Tests.CoreParts;
using Xunit;

namespace Tests.Extensions
{
    [Collection(ServiceContainerCollection.Name)]
    public class SideBySideInstallationTests
    {
        /// <summary>
        /// The IDE's feature phase registers the side-by-side installation info feature at the licence
        /// level with no licence id; while it is not granted, the tool's run watches no project (no
        /// project manager is registered here, so reaching for it would throw).
        /// </summary>
        [Fact]
        public void TheCheckWatchesNoProjectWhileItsLicensedFeatureIsNotGranted()
        {
            var registered = new List<object>();
            var security = new ServiceDouble<IFeatureSecurityServiceIde>()
                .On("Register", a => { registered.Add(a[0]); return null; })
                .On("IsActivated", a => false).Service;
            ServiceContainerCF.Instance.AddService(typeof(IFeatureSecurityServiceIde), security);
            ServiceContainerCF.Instance.AddService(typeof(IFeatureSecurityService), security);

            var tool = new SideBySideInstallationInfoToolIde();
            ((IToolIde)tool).RegisterFeatureAccess();
            ((ITool)tool).Init();
            ((ITool)tool).Run();

            Assert.IsType<SideBySideInstallationInfoFeature>(Assert.Single(registered));
        }
    }
}
