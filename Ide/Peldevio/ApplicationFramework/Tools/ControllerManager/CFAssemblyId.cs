namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    /// <summary>
    /// The internal ids of the controller manager's secured features.
    /// </summary>
    internal static class CFAssemblyId
    {
        public const string EnableNotQualityAssuredGen2DriversFeature_InternalId = "2f15865a-84e3-4739-8e04-cd01fc177070";
    }
}
