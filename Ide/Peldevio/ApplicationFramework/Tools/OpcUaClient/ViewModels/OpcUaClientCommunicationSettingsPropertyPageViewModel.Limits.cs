namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.ViewModels
{
    using Peldevio.ApplicationFramework.Common.Constants;

    /// <summary>
    /// The limits the communication settings page checks against, taken from the runtime's values.
    /// </summary>
    public partial class OpcUaClientCommunicationSettingsPropertyPageViewModel
    {
        /// <summary>
        /// The largest number of items one subscription may hold.
        /// </summary>
        public const int MaxItemsPerSubscription = ApplicationConstantsCF.OpcUaMaxSubscriptionItemsMaxValue;

        /// <summary>
        /// The sampling interval used with the poll group values: a data item's default update rate.
        /// </summary>
        public static int UpdateRateMilliseconds => Tools.OpcClient.DataItem.DefaultUpdateRate;
    }
}
