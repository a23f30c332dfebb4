/*
 * Adapts a RemObjects HttpServerRequest to the IRequest interface that the pipeline reads. Every
 * property reads through to the wrapped request on each access, and nothing is cached.
 */
using System.IO;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.RemObjectsHost
{
    public class RequestWrapper : IRequest
    {
        private readonly RemObjects.InternetPack.Http.HttpServerRequest request;

        public RequestWrapper(RemObjects.InternetPack.Http.HttpServerRequest request)
        {
            this.request = request;
        }

        public string Path
        {
            get { return request.Path; }
        }

        public string Method
        {
            get { return request.Header.RequestType; }
        }

        /// <summary>
        /// WARNING: This can only be used to get strings from the request body, not binary bodies.
        /// </summary>
        public string Body
        {
            get { return request.ContentString; }
        }

        public string ContentType
        {
            get { return request.Header.ContentType; }
        }

        public string AcceptTypes
        {
            get { return request.Header.GetHeaderValue(Http.HeaderNames.AcceptType); }
        }

        public int ContentLength
        {
            // A request without a Content-Length header reports 0 instead of reading
            // ContentLength.
            get { return request.HasContentLength ? request.ContentLength : 0; }
        }

        public string Client
        {
            get { return request.DataConnection.RemoteEndPoint.ToString(); }
        }

        /// <summary>
        /// SessionResolver reads the Cookie header through this, and it treats a null result as no
        /// cookies.
        /// </summary>
        public string GetHeader(string headerName)
        {
            return request.Header.GetHeaderValue(headerName);
        }

        /// <summary>
        /// Gives the raw body, for binary content that Body cannot carry.
        /// </summary>
        public Stream BodyStream { get { return request.ContentStream; } }
    }
}
