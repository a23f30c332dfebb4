/// <summary>
/// Holds the state of one route within a route table: the route's Id, whether it is enabled, and an
/// Order value. All three are plain read-write properties with no checks, and they default to zero
/// and false.
/// </summary>
internal class RouteEntry
{
    private int _routeId;
    private bool _isEnabled;
    private int _order;

    public int RouteId
    {
        get
        {
            return _routeId;
        }
        set
        {
            _routeId = value;
        }
    }

    public bool IsEnabled
    {
        get
        {
            return _isEnabled;
        }
        set
        {
            _isEnabled = value;
        }
    }

    public int Order
    {
        get
        {
            return _order;
        }
        set
        {
            _order = value;
        }
    }
}
