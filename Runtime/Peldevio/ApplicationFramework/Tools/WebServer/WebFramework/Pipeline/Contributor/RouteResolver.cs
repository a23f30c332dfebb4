/*
 * Finds the first route in the table whose URI template matches the request path. It stores that
 * route and the template arguments it extracted for later steps. With no match, it logs the path,
 * records a not-found result and asks for immediate rendering.
 */
#region

using System.Collections.Specialized;
using log4net;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

#endregion

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline.Contributor {
    public class RouteResolver : IPipelineContributor {
        private static readonly ILog logger = LogManager.GetLogger(typeof(RouteResolver));
        private readonly RouteTable routeTable;
        private readonly IUriTemplateMatcher uriMatcher;

        public RouteResolver(RouteTable routeTable, IUriTemplateMatcher uriMatcher) {
            this.routeTable = routeTable;
            this.uriMatcher = uriMatcher;
        }

        public PipelineContinuation Process(ICommunicationContext context) {
            // Routes are tried in table order and the first match wins, so a broad template listed
            // before a narrower one hides it.
            foreach (var current in routeTable.Routes) {
                NameValueCollection arguments;
                if (uriMatcher.MatchesUriTemplate(current.Path, context.Request.Path, out arguments)) {
                    context.PipelineData.Route = current;
                    // Only the matching route's extracted arguments are kept; those from failed
                    // attempts are discarded.
                    context.PipelineData.UriTemplateParameters = arguments;
                    return PipelineContinuation.Continue;
                }
            }
            logger.Debug(string.Format(Resources.NoRouteFound, context.Request.Path));
            context.PipelineData.OperationResult = OperationResult.NotFound();
            return PipelineContinuation.RenderNow;
        }
    }
}
