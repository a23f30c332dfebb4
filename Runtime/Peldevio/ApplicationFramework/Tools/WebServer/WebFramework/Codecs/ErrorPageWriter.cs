/*
 * Renders an ErrorPage as a minimal HTML page whose heading is the error message, then passes the
 * code, the message and that page to the response's SetErrorResponse.
 */
using System;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs
{
    public class ErrorPageWriter : IMediaTypeWriter
    {
        private const string DefaultPageTemplate = "<html><body><h1>{0}</h1></body></html>";

        public Type[] SupportedTypes
        {
            get { return new[] { typeof(ErrorPage) }; }
        }

        public MediaType[] SupportedMediaType
        {
            get { return new[] { MediaType.Html }; }
        }

        public void WriteTo(object handlerResult, IResponse response)
        {
            string message;
            ErrorPage errorResult = handlerResult as ErrorPage;
            // The message is a format argument, not part of the format, so braces in it are safe;
            // e.g. "Not found" gives <html><body><h1>Not found</h1></body></html>.
            message = string.Format(DefaultPageTemplate, errorResult.Message);
            response.SetErrorResponse(errorResult.Code, errorResult.Message, message);
        }
    }
}
