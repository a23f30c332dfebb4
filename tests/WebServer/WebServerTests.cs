using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Core.Api.Service;
using Core.Component.Api.Instantiation;
using Core.Component.Engine.Instantiation;
using Core.Engine.GlobalReference;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Tools.WebServer;
using Tests.CoreParts;
using Xunit;

namespace Tests.WebServer.Generated
{
    /// <summary>
    /// The web server root component as the generated project holds it: the designer's port.
    /// </summary>
    public class WebServer : WebServerRootComponent
    {
        public static int DesignedPort;

        public WebServer()
        {
            Port = DesignedPort;
        }
    }
}

namespace Tests.WebServer
{
    [Collection(ServiceContainerCollection.Name)]
    public class WebServerTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static HttpWebResponse Get(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 10000;
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                return (HttpWebResponse)ex.Response;
            }
        }

        [Fact]
        public void TheRuntimesWebServerServesTheWebSiteFolderOnItsPort()
        {
            var toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(RootComponentTool)),
                Start.RuntimeTool(typeof(WebServerConfigToolCF))));
            toolManager.LoadTools();
            toolManager.Start();
            Generated.WebServer.DesignedPort = FreePort();
            var setup = ServiceContainerCF.GetService<IRootComponentServiceSetup>();
            setup.LoadConfig("Tests.WebServer.Generated", new[] { "WebServer" });
            setup.Start();
            string site = Path.Combine(Path.GetDirectoryName(typeof(WebServerTests).Assembly.Location), "WebServer", DirectoryConstants.WebSiteFolderName);
            string page = Path.Combine(site, "page" + Guid.NewGuid().ToString("N") + ".html");
            try
            {
                File.WriteAllText(page, "<html>Pump 1 running</html>");
                string root = "http://" + IPAddress.Loopback + ":" + Generated.WebServer.DesignedPort + "/";

                using (var response = Get(root + Path.GetFileName(page)))
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    Assert.Equal("text/html", response.ContentType);
                    Assert.StartsWith("session=", response.Headers[HttpResponseHeader.SetCookie]);
                    Assert.Equal("<html>Pump 1 running</html>", reader.ReadToEnd());
                }

                using (var response = Get(root + "missing.html"))
                {
                    Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
                }
            }
            finally
            {
                File.Delete(page);
                setup.Stop();
            }
        }
    }
}
