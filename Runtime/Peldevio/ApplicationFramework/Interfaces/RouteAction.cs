namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum RouteAction
    {
        /// <summary>
        /// Add is 0 and Edit is 1.
        /// </summary>
        Add,
        Edit,

        /// <summary>
        /// The names the routes dialog gives them: a new route, a route edited.
        /// </summary>
        SendNotification = Add,
        SetSupervisor = Edit
    }
}
