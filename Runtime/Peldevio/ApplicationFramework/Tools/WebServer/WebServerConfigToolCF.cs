/*
 * Registers this tool as the IWebServerConfigService, which reports a fixed limit of two sessions.
 * Init runs the base initialization first and then sets the tool's Name to the class name.
 * RegisterServices adds this instance as the service before it calls the base registration.
 */
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.WebServer.Website;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication.Forms;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.RemObjectsHost;
using System.Net.Sockets;
using Core.Api.Service;
using RemObjects.InternetPack;

namespace Peldevio.ApplicationFramework.Tools.WebServer
{
    public class WebServerConfigToolCF : ToolBase, IWebServerConfigService
    {
        private const int MAX_SESSIONS = 2;

        /// <summary>
        /// This is an explicit implementation, so the limit can be read only through
        /// IWebServerConfigService and not through a WebServerConfigToolCF reference.
        /// </summary>
        int IWebServerConfigService.MaxSessions
        {
            get
            {
                return WebServerConfigToolCF.MAX_SESSIONS;
            }
        }

        protected override void Init()
        {
            base.Init();
            Name = typeof(WebServerConfigToolCF).Name;
        }

        protected override void RegisterServices()
        {
            RegisterService<IWebServerConfigService>(this);
            base.RegisterServices();
        }
    }
}
