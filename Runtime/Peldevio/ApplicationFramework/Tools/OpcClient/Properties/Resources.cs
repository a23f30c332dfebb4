namespace Peldevio.ApplicationFramework.Tools.OpcClient.Properties
{
    /// <summary>
    /// Texts of the batch service.
    /// </summary>
    internal static class Resources
    {
        internal const string MissingControllerRegistration = "Controller {0} is not registered with the batch service.";
    }
}
