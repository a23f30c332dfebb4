namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Constants of the OPC client's tags that the create-series service names.
    /// </summary>
    public static class OpcClientConstants
    {
        /// <summary>
        /// Separates a tag name from the number added to make it unique, as the service's comment
        /// shows ("Motor_D100" then "Motor_D100_1").
        /// </summary>
        public const string DataItemIdNumberSeparator = "_";
    }
}
