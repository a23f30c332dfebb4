namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Licence ids of the OPC client tool's secured features.
    /// </summary>
    public static class IdentCommonCF
    {
        public enum OpcClientControllerTool
        {
            /// <summary>
            /// No licence id for this feature is given anywhere: 0, which no licence grants.
            /// </summary>
            PreventDuplicateEventsLicense = 0
        }
    }
}
