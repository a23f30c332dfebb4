namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Names the alarm distributor server's elements in a project's config document.
    /// </summary>
    public static class AlarmDistributorServerConverter
    {
        /// <summary>
        /// The element holding the route elements: the route manager's RouteArray property, serialized as content.
        /// </summary>
        public const string XMLElementRoute = "RouteArray";
    }
}
