/*
 * Builds the web server's route table and its media-type reader factory. GetRouteTable registers
 * each URL pattern through AddRoute. AddRoute pairs a path with a handler type, a resource type
 * and the writers that may serialize the handler's result, adds it to the table and returns it so
 * the caller can adjust it further. Tag routes get JSON and HTML writers, the batch route gets one
 * JSON writer, and the embedded and file routes get none.
 */
using Peldevio.ApplicationFramework.Tools.WebServer.Website.File;
using Peldevio.ApplicationFramework.Tools.WebServer.Website.Tags;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;
using IConfiguration = Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.IConfiguration;

namespace Peldevio.ApplicationFramework.Tools.WebServer.Website
{
    using RouteTable = WebFramework.RouteTable; // the alarm distributor's RouteTable stands in the global namespace

    public class DefaultConfiguration : IConfiguration
    {
        public RouteTable GetRouteTable()
        {
            RouteData staticRoute;
            RouteData secureStaticRoute;
            var routeTable = new RouteTable();

            // Batch operations
            AddRoute<BatchTagsHandler, BatchTagOperationDto>(routeTable, "/batch/operations/tags", new JsonWithTagOptimizationCodec());

            // Read tags
            AddRoute<TagsHandler, TagDto>(routeTable, "/tags/{*tagName}", new JsonCodec(), new XHtmlTagCodec());
            AddRoute<TagsHandler, TagDto>(routeTable, "/tags/{*tagName}*", new JsonCodec(), new XHtmlTagCodec());

            AddRoute<EmbeddedFileHandler, StreamResource>(routeTable, "/Embedded/{*filename}");

            // Both file routes are kept so that RedirectToLogin can be set on them after they are
            // registered. The other routes leave it unset.
            staticRoute = AddRoute<FileHandler, FileResource>(routeTable, "/Static/{*filename}");
            secureStaticRoute = AddRoute<FileHandler, FileResource>(routeTable, "/{*filename}");
            staticRoute.RedirectToLogin = true;
            secureStaticRoute.RedirectToLogin = true;

            return routeTable;
        }

        public MediaTypeReaderFactory GetMediaTypeReaderFactory()
        {
            return new TagMediaTypeReaderFactory();
        }

        /// <summary>
        /// codecs is a params array, so a call that passes no writers stores an empty array rather
        /// than null.
        /// </summary>
        private RouteData AddRoute<T1, T2>(RouteTable routeTable, string path, params IMediaTypeWriter[] codecs)
        {
            var route = new RouteData
            {
                Path = path,
                HandlerType = typeof(T1),
                ResourceType = typeof(T2),
                Codecs = codecs
            };

            routeTable.AddRoute(route);

            return route;
        }
    }
}
