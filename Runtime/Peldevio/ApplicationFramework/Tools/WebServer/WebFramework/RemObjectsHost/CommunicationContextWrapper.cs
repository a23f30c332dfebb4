using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.RemObjectsHost
{
    /// <summary>
    /// Wraps the HttpServerRequest and ResponseRequest into one CommunicationContext.
    /// </summary>
    public class CommunicationContextWrapper : ICommunicationContext
    {
        private IRequest request;
        private IResponse response;
        private PipelineData pipelineData;
        private ISession session;
        private int id = 0;

        public CommunicationContextWrapper(RemObjects.InternetPack.Http.HttpServerRequest request, RemObjects.InternetPack.Http.HttpServerResponse response)
        {
            Request = new RequestWrapper(request);
            Response = new ResponseWrapper(response);
            PipelineData = new PipelineData();
        }

        /// <summary>
        /// Gets or sets the request.
        /// </summary>
        /// <value>The request.</value>
        public IRequest Request
        {
            get { return request; }
            set { request = value; }
        }

        /// <summary>
        /// Gets or sets the response.
        /// </summary>
        /// <value>The response.</value>
        public IResponse Response
        {
            get { return response; }
            set { response = value; }
        }

        /// <summary>
        /// Gets or sets the pipeline data.
        /// </summary>
        /// <value>The pipeline data.</value>
        public PipelineData PipelineData
        {
            get { return pipelineData; }
            set { pipelineData = value; }
        }

        /// <summary>
        /// Gets or sets the session.
        /// </summary>
        /// <value>The session.</value>
        public ISession Session
        {
            get { return session; }
            set { session = value; }
        }

        /// <summary>
        /// Gets or sets the id of the request
        /// </summary>
        public int Id { get => id; set => id = value; }
    }
}
