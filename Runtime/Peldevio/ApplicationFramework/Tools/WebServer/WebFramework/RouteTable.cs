using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework
{
    /// <summary>
    /// Holds a collection of routes.
    /// </summary>
    public class RouteTable
    {
        private readonly IList<RouteData> routes = new List<RouteData>();

        public void InsertFirst(RouteData route) => routes.Insert(0, route);

        public void AddRoute(RouteData route) => routes.Add(route);

        /// <summary>
        /// Gets the routes in this table.
        /// </summary>
        /// <value>The routes.</value>
        public IEnumerable<RouteData> Routes => routes;
    }
}
