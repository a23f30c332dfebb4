namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum RouteAction
    {
        /// <summary>
        /// Add is 0 and Edit is 1.
        /// </summary>
        Add,
        Edit
    }
}
