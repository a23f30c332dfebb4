using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Core.Api.Application;
using Core.Api.Lifecycle;
using Core.Api.Service;
using Core.Component.Api.Instantiation;
using Core.Component.Engine.Instantiation;
using Core.Engine.Application;
using Core.Engine.GlobalReference;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CachedDataItem;
using Peldevio.ApplicationFramework.Tools.Datalogger.Features;
using Peldevio.ApplicationFramework.Tools.DriverProperties;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.WebServer;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.Website.Shared;
using Peldevio.ApplicationFramework.Tools.WebServer.Website.Tags;
using Tests.CoreParts;
using Tests.Extensions;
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

        private static HttpWebResponse Post(string url, string contentType, string body, CookieContainer cookies)
        {
            var request = Request(url, cookies);
            request.Method = "POST";
            request.ContentType = contentType;
            using (var writer = new StreamWriter(request.GetRequestStream()))
            {
                writer.Write(body);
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
            string siblingFolder = Path.GetDirectoryName(page) + "Old";
            try
            {
                string root = Root;
                var cookies = new CookieContainer();

                using (var response = Get(root + Path.GetFileName(page), cookies))
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    Assert.Equal("text/html", response.ContentType);
                    Assert.StartsWith("session=", response.Headers[HttpResponseHeader.SetCookie]);
                    Assert.Equal("<html>Pump 1 running</html>", reader.ReadToEnd());
                }

                using (var response = Get(root + "missing.html", cookies))
                {
                    Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
                }

                // A file in a folder beside the site's, whose name begins with the site folder's name, is not the site's
                Directory.CreateDirectory(siblingFolder);
                File.Copy(page, Path.Combine(siblingFolder, Path.GetFileName(page)));
                Assert.False(new FileReader(null, null).HasFile("../" + DirectoryConstants.WebSiteFolderName + "Old/" + Path.GetFileName(page)));

                File.Copy(page, Path.Combine(Path.GetDirectoryName(page), "index.html"));
                using (var response = Get(root, cookies))
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    Assert.Equal("<html>Pump 1 running</html>", reader.ReadToEnd());
                }
            }
            finally
            {
                File.Delete(Path.Combine(Path.GetDirectoryName(page), "index.html"));
                if (Directory.Exists(siblingFolder))
                {
                    Directory.Delete(siblingFolder, true);
                }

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

                // The built-in login page, and its script
                using (var response = Get(Root + "login/" + Path.GetFileName(page), cookies))
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    Assert.Contains("<script src=\"/login.js\">", reader.ReadToEnd());
                }

                using (var response = Get(Root + "login.js", cookies))
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    Assert.Equal("text/javascript", response.ContentType);
                    Assert.Contains("function login(form)", reader.ReadToEnd());
                }

                using (var response = Post(Root + "login", "application/x-www-form-urlencoded", "login.username=operator&login.password=wrong", cookies))
                {
                    Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
                }

                using (var response = Get(url, cookies))
                {
                    Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                }

                using (var response = Post(Root + "login", "application/x-www-form-urlencoded", "login.username=operator&login.password=pump", cookies))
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

        [Fact]
        public void ASessionStartsWhenTheSessionsAtTheLimitHaveExpired()
        {
            var config = new ServiceDouble<IWebServerConfigService>().On("get_MaxSessions", args => 1).Service;
            var sessions = new SessionManager(config, TimeSpan.FromMilliseconds(1));
            Assert.NotNull(sessions.StartNewSession());
            Thread.Sleep(20);

            Assert.NotNull(sessions.StartNewSession());
        }

        [Fact]
        public void AClientReturningAfterItsSessionExpiredGetsNoSession()
        {
            var config = new ServiceDouble<IWebServerConfigService>().On("get_MaxSessions", args => 2).Service;
            var sessions = new SessionManager(config, TimeSpan.FromMilliseconds(1));
            var session = sessions.StartNewSession();
            Thread.Sleep(20);

            Assert.Null(sessions.GetSessionAndRenewLease(session.Id));
        }

        [Fact]
        public void AFormFillsABooleanMemberOfItsResource()
        {
            var request = new ServiceDouble<IRequest>().On("get_Body", args => "batch.includeTagMetadata=true").Service;

            var batch = (BatchTagOperationDto)new WwwUrlFormReader().ReadFrom(request, typeof(BatchTagOperationDto), "batch");

            Assert.True(batch.includeTagMetadata);
        }

        /// <summary>
        /// The project assembly is the hosting application the generated root components are created from.
        /// </summary>
        private sealed class ProjectApplication : ICoreApplication
        {
            public string BrandName => null;

            private static readonly string assembly = typeof(Peldevio.ApplicationFramework.Generated.Tags).Assembly.Location;

            public string StartupPath => Path.GetDirectoryName(assembly);

            public string HostingApplication => Path.GetFileName(assembly);

            public bool IsInSimulationMode => false;
        }

        [Fact]
        public void TheWebServerReadsTheProjectsTagsFromTheController()
        {
            int devicePort = FreePort();
            string dir = Path.GetDirectoryName(typeof(WebServerTests).Assembly.Location);
            while (!File.Exists(Path.Combine(dir, "stubs", "ModbusDevice", "modbus_device.py")))
            {
                dir = Path.GetDirectoryName(dir);
            }

            var device = Process.Start(new ProcessStartInfo("/usr/bin/python3", Path.Combine(dir, "stubs", "ModbusDevice", "modbus_device.py") + " --port " + devicePort + " --commands --set 1=1234")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            Assert.Equal("ready", device.StandardOutput.ReadLine());
            Directory.CreateDirectory(PeldevioApplication.DriverSettingsLocalAppDataFolder);
            File.WriteAllText(Path.Combine(PeldevioApplication.DriverSettingsLocalAppDataFolder, "Modbus_TCP.settings"),
                "Host=localhost\nPort=" + devicePort + "\nStation=1\nTimeout=500\n");
            var toolManager = Start.KeepOpcClientTool(new ApplicationEngineCe().CreateToolManager(true, new ProjectApplication(), Start.WriteToolList(
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(RootComponentTool)),
                Start.RuntimeTool(typeof(FastLoggingFeatureLogicToolCF)),
                Start.RuntimeTool(typeof(DriverPropertiesToolCF)),
                Start.RuntimeTool(typeof(OpcClientToolCF)),
                Start.RuntimeTool(typeof(CachedDataItemToolCF)),
                Start.RuntimeTool(typeof(WebServerConfigToolCF)))));
            Generated.WebServer webServer = null;
            try
            {
                toolManager.LoadTools();
                toolManager.Start();
                ServiceContainerCF.Instance.AddService(typeof(IBrandService),
                    new ServiceDouble<IBrandService>().On("get_CompanyName", a => "Test").On("get_ProductFamilyName", a => "Tags").Service);
                Generated.WebServer.DesignedPort = FreePort();
                var setup = ServiceContainerCF.GetService<IRootComponentServiceSetup>();
                setup.LoadConfig("Peldevio.ApplicationFramework.Generated", new[] { "Modbus_TCP", "Tags" });
                setup.Start();
                // The project holds no web server; one is started beside its root components.
                webServer = new Generated.WebServer();
                ((IStartup)webServer).Init();
                ((IStartup)webServer).Run();
                var cookies = new CookieContainer();
                using (var response = Get(Root + "tags/D1", cookies))
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    var tag = Newtonsoft.Json.Linq.JObject.Parse(reader.ReadToEnd());
                    Assert.Equal("D1", (string)tag["name"]);
                    Assert.Equal(1234, (int)tag["value"]);
                }

                using (var response = Get(Root + "tags/NoSuchTag", cookies))
                {
                    Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
                }

                // A batch: D0 written to the controller, D1 read
                using (var response = Post(Root + "batch/operations/tags", "application/json", "{\"setTags\":[{\"name\":\"D0\",\"value\":200}],\"getTags\":[\"D1\"]}", cookies))
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    Assert.Equal("{\"tags\":[{\"i\":\"D1\",\"v\":1234}]}", reader.ReadToEnd());
                }

                int register0 = 0;
                for (int i = 0; i < 100 && register0 != 200; i++)
                {
                    Thread.Sleep(100);
                    device.StandardInput.WriteLine("get 0");
                    register0 = int.Parse(device.StandardOutput.ReadLine());
                }

                Assert.Equal(200, register0);
            }
            finally
            {
                ((IStoppable)webServer)?.Stop();
                toolManager.Stop();
                // The proxy factory keeps the proxy of a name, and with it the tag it found first.
                DataItemProxyFactory.Instance.Clear();
                device.StandardInput.Close();
                if (!device.WaitForExit(5000))
                {
                    device.Kill();
                }
            }
        }
    }
}
