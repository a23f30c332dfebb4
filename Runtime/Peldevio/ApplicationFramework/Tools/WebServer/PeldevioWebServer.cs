/*
 * Hosts the HTTP listener. The constructor builds the request pipeline once from the site
 * configuration, then sets the port, keep-alive, shutdown behaviour, the connection timeout and a
 * custom connection factory on the underlying server. After the base handler runs, each incoming
 * request is wrapped in a communication context and passed to that one shared pipeline. Start and
 * Stop only toggle the server's Active flag.
 */
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.RemObjectsHost;
using RemObjects.InternetPack;
using RemObjects.InternetPack.Http;

namespace Peldevio.ApplicationFramework.Tools.WebServer
{
    public class PeldevioWebServer : HttpServer
    {
        private const int CONNECTION_TIMEOUT = 120;

        private readonly PipelineRunner _pipelineRunner;

        public PeldevioWebServer(int port, IConfiguration webSiteConfiguration)
        {
            var pipelineBuilder = new PipelineBuilder();
            _pipelineRunner = pipelineBuilder.BuildPipeline(webSiteConfiguration);

            Port = port;
            KeepAlive = true;
            CloseConnectionsOnShutdown = true;
            TimeoutEnabled = true;
            Timeout = CONNECTION_TIMEOUT;
            ConnectionFactory = new PeldevioConnectionFactory(this);
        }

        public void Start()
        {
            Active = true;
        }

        public void Stop()
        {
            Active = false;
        }

        protected override void HandleHttpRequest(Connection connection, HttpServerRequest request, HttpServerResponse response)
        {
            base.HandleHttpRequest(connection, request, response);

            // The wrapper gives the pipeline its own view of the InternetPack request and response
            // objects.
            var context = new CommunicationContextWrapper(request, response);
            _pipelineRunner.ExecutePipeline(context);
        }
    }
}
