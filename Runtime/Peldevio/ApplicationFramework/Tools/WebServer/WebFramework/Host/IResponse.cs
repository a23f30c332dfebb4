/*
 * Outgoing response contract: headers, text or stream content, status code and text, plus one call
 * that sets an error status, message and body together.
 */
namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host
{
    using System.IO;

    public interface IResponse
    {
        void AddHeader(string headerName, string headerValue);
        string StringContent { get; set; }
        Stream StreamContent { get; set; }
        int StatusCode { get; set; }
        string ResponseText { get; set; }

        void SetErrorResponse(int statusCode, string message, string body);
    }
}
