namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework
{
    /// <summary>
    /// The web framework's messages.
    /// </summary>
    internal static class Resources
    {
        internal const string NoRouteFound = "No route found for '{0}'.";

        internal const string AllInputValuesMustBeSetBeforeOperationCanBeCalled = "All input values must be set before the operation can be called.";
    }
}
