/*
 * Read-only view of an incoming request: path, method, body as text or as a stream, content and
 * accept types, length, client, and headers looked up by name.
 */
namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host
{
    using System.IO;

    public interface IRequest
    {
        string Path { get; }
        string Method { get; }
        string Body { get; }
        string ContentType { get; }
        string AcceptTypes { get; }
        int ContentLength { get; }
        string Client { get; }
        Stream BodyStream { get; }

        string GetHeader(string headerName);
    }
}
