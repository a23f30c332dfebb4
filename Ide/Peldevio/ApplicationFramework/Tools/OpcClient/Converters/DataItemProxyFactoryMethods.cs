using Peldevio.ApplicationFramework.Common.Data;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Converters
{
    /// <summary>
    /// The DataItemProxyFactory method the designer serializer writes for a realtime data item proxy.
    /// </summary>
    internal static class RealtimeDataItemProxyFactory
    {
        public const string CreateMethodName = nameof(DataItemProxyFactory.CreateRealtimeProxy);
    }

    /// <summary>
    /// The DataItemProxyFactory method the designer serializer writes for every other data item
    /// proxy (the one the generated screens call).
    /// </summary>
    internal static class DataLogDataItemProxyFactory
    {
        public const string CreateMethodName = nameof(DataItemProxyFactory.CreateProxy);
    }
}
