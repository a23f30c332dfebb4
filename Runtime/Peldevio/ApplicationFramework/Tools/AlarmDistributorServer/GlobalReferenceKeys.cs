namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer
{
    /// <summary>
    /// Names of the alarm distribution objects in the global reference service.
    /// </summary>
    internal static class GlobalReferenceKeys
    {
        /// <summary>
        /// The alarm distributor, under the name it is instantiated at runtime (see AlarmDistributorServer's DesignerRuntimeInstantiation).
        /// </summary>
        public const string AlarmDistributorServer = "AlarmDistributor";
    }
}
