namespace Peldevio.ApplicationFramework.Tools.SupportUtilities
{
    /// <summary>
    /// The result codes the OPC UA client wrapper returns.
    /// </summary>
    internal enum HResults
    {
        S_OK = 0
    }
}
