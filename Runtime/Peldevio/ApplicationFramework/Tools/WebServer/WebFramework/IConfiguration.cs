/*
 * Supplies the web framework with its route table and the factory for media type readers.
 */
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework
{
    public interface IConfiguration
    {
        RouteTable GetRouteTable();
        MediaTypeReaderFactory GetMediaTypeReaderFactory();
    }
}
