using System.IO;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.RemObjectsHost
{
    /// <summary>
    /// Wraps the <see cref="HttpServerResponse"/> class so you can set a <see cref="string"/> for the body instead.
    /// There are two main missing parts from the HttpServerResponse: You can't get the body, and you
    /// have to use an encoding to add the response. We add in the abstraction of not needing to specify the encoding
    /// by using a default. As more abstractions are added to the project, this wrapper might go away as well.
    /// </summary>
    public class ResponseWrapper : IResponse
    {
        private readonly RemObjects.InternetPack.Http.HttpServerResponse response;

        public ResponseWrapper(RemObjects.InternetPack.Http.HttpServerResponse response)
        {
            this.response = response;
        }

        public string StringContent
        {
            get { return response.ContentString; }
            set { response.ContentString = value; }
        }

        public Stream StreamContent
        {
            get { return response.ContentStream; }
            set
            {
                response.CloseStream = true;
                response.ContentStream = value;
            }
        }

        public int StatusCode
        {
            get { return response.Code; }
            set { response.Code = value; }
        }

        public string ResponseText
        {
            get { return response.ResponseText; }
            set { response.ResponseText = value; }
        }

        public void SetErrorResponse(int statusCode, string message, string body)
        {
            response.SendErrorWithCustomBody(statusCode, message, body);
        }

        public void AddHeader(string headerName, string headerValue)
        {
            response.Header.SetHeaderValue(headerName, headerValue);
        }
    }
}
