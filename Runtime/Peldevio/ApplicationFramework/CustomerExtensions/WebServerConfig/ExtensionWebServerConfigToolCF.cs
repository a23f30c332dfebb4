using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Tools.WebServer;

namespace Peldevio.ApplicationFramework.CustomerExtensions.WebServerConfig
{
    [DependentUponAttribute (new [] {
        typeof (WebServerConfigToolCF)
    })]
    public class ExtensionWebServerConfigToolCF : ToolBase, IWebServerConfigService
    {
        private const int DefaultMaxSessions = 10;

        int IWebServerConfigService.MaxSessions { get { return DefaultMaxSessions; } }

        protected override void Init ()
        {
            base.Init ();
            Name = typeof (ExtensionWebServerConfigToolCF).Name;
        }

        protected override void RegisterServices ()
        {
            if (ServiceContainerCF.GetService<IFeatureSecurityService> ().IsActivated<ExtensionWebServerConfigFeature> ()) {
                // first remove the core service of the IWebServerConfigService
                ServiceContainerCF.Instance.RemoveService (typeof (IWebServerConfigService));

                // then assert that the core service of IWebServerConfigService has really been removed
                Assert.IsTrue (!ServiceContainerCF.Instance.IsServicePresent<IWebServerConfigService> (), "Service  of type " + typeof (IWebServerConfigService).Name + " could not be removed"); // service no longer present

                // now add this object as the service of type IWebServerConfigService
                ServiceContainerCF.Instance.AddService (typeof (IWebServerConfigService), this);
            }

            base.RegisterServices ();
        }
    }
}
