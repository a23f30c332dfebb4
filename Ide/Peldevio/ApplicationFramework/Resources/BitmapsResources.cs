namespace Peldevio.ApplicationFramework.Resources
{
    /// <summary>
    /// Image keys the OPC server browser gives its server nodes (not in the sources: each stands as its own name).
    /// </summary>
    internal static class BitmapsResources
    {
        public const string OPCClientServerIcon = "OPCClientServerIcon";
    }
}
