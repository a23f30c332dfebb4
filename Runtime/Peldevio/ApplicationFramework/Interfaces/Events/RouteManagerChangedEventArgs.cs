/*
 * Event data for a replaced route manager, carrying the previous and the new IRouteManager; the
 * constructor takes the old one first.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class RouteManagerChangedEventArgs : EventArgs
    {
        public RouteManagerChangedEventArgs(IRouteManager oldRouteManager, IRouteManager newRouteManager)
        {
            OldRouteManager = oldRouteManager;
            NewRouteManager = newRouteManager;
        }

        public IRouteManager OldRouteManager { get; private set; }
        public IRouteManager NewRouteManager { get; private set; }
    }
}
