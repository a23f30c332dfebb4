namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    /// <summary>
    /// The result of a node cache lookup that succeeded.
    /// </summary>
    internal static class ResultErrorCode
    {
        internal const int Okay = 0;
    }
}
