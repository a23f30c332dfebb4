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

namespace Tests.WebServer.GeneratedWithLogin
{
    /// <summary>
    /// A web server whose designer asks for a login.
    /// </summary>
    public class WebServer : WebServerRootComponent
    {
        public WebServer()
        {
            Port = Generated.WebServer.DesignedPort;
            UseBasicAuthentication = true;
            UserName = "operator";
            Password = "pump";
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

        private static IRootComponentServiceSetup StartWebServer(string generatedNamespace)
        {
            var toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(RootComponentTool)),
                Start.RuntimeTool(typeof(WebServerConfigToolCF))));
            toolManager.LoadTools();
            toolManager.Start();
            Generated.WebServer.DesignedPort = FreePort();
            var setup = ServiceContainerCF.GetService<IRootComponentServiceSetup>();
            setup.LoadConfig(generatedNamespace, new[] { "WebServer" });
            setup.Start();
            return setup;
        }

        private static string WritePage()
        {
            string site = Path.Combine(Path.GetDirectoryName(typeof(WebServerTests).Assembly.Location), "WebServer", DirectoryConstants.WebSiteFolderName);
            string page = Path.Combine(site, "page" + Guid.NewGuid().ToString("N") + ".html");
            File.WriteAllText(page, "<html>Pump 1 running</html>");
            return page;
        }

        private static string Root => "http://" + IPAddress.Loopback + ":" + Generated.WebServer.DesignedPort + "/";

        private static HttpWebRequest Request(string url, CookieContainer cookies)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 10000;
            request.AllowAutoRedirect = false;
            request.CookieContainer = cookies;
            return request;
        }

        private static HttpWebResponse Get(string url, CookieContainer cookies = null)
        {
            return Response(Request(url, cookies));
        }

        private static HttpWebResponse Post(string url, string form, CookieContainer cookies)
        {
            var request = Request(url, cookies);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            using (var writer = new StreamWriter(request.GetRequestStream()))
            {
                writer.Write(form);
            }

            return Response(request);
        }

        private static HttpWebResponse Response(HttpWebRequest request)
        {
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
            var setup = StartWebServer("Tests.WebServer.Generated");
            string page = WritePage();
            try
            {
                string root = Root;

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

        [Fact]
        public void WithALoginTheWebSiteAnswersOnlyASessionThatLoggedIn()
        {
            var setup = StartWebServer("Tests.WebServer.GeneratedWithLogin");
            string page = WritePage();
            try
            {
                string url = Root + Path.GetFileName(page);
                var cookies = new CookieContainer();

                using (var response = Get(url, cookies))
                {
                    Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                    Assert.Equal("/login/" + Path.GetFileName(page), response.Headers[HttpResponseHeader.Location]);
                }

                using (var response = Post(Root + "login", "login.username=operator&login.password=wrong", cookies))
                {
                    Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
                }

                using (var response = Get(url, cookies))
                {
                    Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                }

                using (var response = Post(Root + "login", "login.username=operator&login.password=pump", cookies))
                {
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                }

                using (var response = Get(url, cookies))
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    Assert.Equal("<html>Pump 1 running</html>", reader.ReadToEnd());
                }

                using (var response = Get(url))
                {
                    Assert.Equal(HttpStatusCode.Found, response.StatusCode);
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
