/*
 * Builds, for a given GUID, a list with one RouteEntry per route, taking each route's Id. Every
 * entry starts disabled with Order zero. The table exposes the GUID and the live list, which
 * callers can modify or replace.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon;

/// <summary>
/// Class: RouteTable.
/// holds one entry for each route.
/// </summary>
internal class RouteTable
{
    private readonly Guid _guid;
    private List<RouteEntry> _routeEntries;
   
    public RouteTable(IList<IRoute> routes, Guid guid)
    {
        _guid = guid;
        _routeEntries = new List<RouteEntry>();

        CreateRouteEntries(routes);
    }

    private void CreateRouteEntries(IList<IRoute> routes)
    {
        // A null routes list throws on Count, an empty list gives an empty table, and duplicate
        // routes give duplicate entries.
        for (int i = 0; i < routes.Count; i++)
        {
            RouteEntry entry = new RouteEntry();
            
            entry.RouteId = routes[i].Id;
            _routeEntries.Add(entry);
            // Setting IsEnabled after Add still changes the stored entry, because RouteEntry is a
            // class and the list holds a reference to it.
            entry.IsEnabled = false;
        }
    }


    public Guid TableId
    {
        get { return _guid; }
    }

    public List<RouteEntry> RouteEntries
    {
       get { return _routeEntries; }
        set { _routeEntries = value; }
    }
}
