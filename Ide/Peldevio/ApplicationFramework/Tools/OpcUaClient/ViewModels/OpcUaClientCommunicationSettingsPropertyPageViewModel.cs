namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.ViewModels
{
    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Common.Constants;
    using Peldevio.ApplicationFramework.Common.Data;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using System;

    /// <summary>
    /// View model class for the OPC-UA client communication settings property page.
    /// </summary>
    public partial class OpcUaClientCommunicationSettingsPropertyPageViewModel
    {
        private IMessageBoxServiceIde messageBoxService;

        /// <summary>
        /// Gets or sets property MaxSubscriptions.
        /// </summary>
        public Observable<int> MaxSubscriptions { get; private set; } = new Observable<int>();

        /// <summary>
        /// Gets or sets property MaxSubscriptionItems.
        /// </summary>
        public Observable<int> MaxSubscriptionItems { get; private set; } = new Observable<int>();

        /// <summary>
        /// Gets or sets property ConnectionDelay.
        /// </summary>
        public Observable<int> ConnectionDelay { get; private set; } = new Observable<int>();

        /// <summary>
        /// Gets or sets property UsePollGroupValues.
        /// </summary>
        public Observable<bool> UsePollGroupValues { get; private set; } = new Observable<bool>();

        /// <summary>
        /// Gets or sets property SamplingInterval.
        /// </summary>
        public Observable<double> SamplingInterval { get; private set; } = new Observable<double>();

        /// <summary>
        /// Gets or sets property UseSingleItemQueueSize.
        /// </summary>
        public Observable<bool> UseSingleItemQueueSize { get; private set; } = new Observable<bool>();

        /// <summary>
        /// Gets or sets property DataSourceContainer.
        /// </summary>
        public IDataSourceContainer DataSourceContainer { get; private set; }

        /// <summary>
        /// Gets an IMessageBoxServiceIde.
        /// </summary>
        private IMessageBoxServiceIde MessageBoxService
        {
            get
            {
                // Resolved lazily on first use and cached, so the service is looked up at most
                // once per view model.
                return this.messageBoxService ?? (this.messageBoxService = ServiceContainerCF.GetService<IMessageBoxServiceIde>());
            }
        }

        /// <summary>
        /// Initializes the property page with the given property object.
        /// </summary>
        /// <param name="propertyObject">The property object to initialize with.</param>
        public void Initialize(object propertyObject)
        {
            // A non-container object leaves DataSourceContainer null; Apply then dereferences it
            // and throws, so Show must receive a container before Apply is called.
            this.DataSourceContainer = propertyObject as IDataSourceContainer;

            if (this.DataSourceContainer == null)
            {
                return;
            }

            this.MaxSubscriptions.Value = this.DataSourceContainer.OpcUaMaxSubscriptions;
            this.MaxSubscriptionItems.Value = this.DataSourceContainer.OpcUaMaxSubscriptionItems;
            this.ConnectionDelay.Value = this.DataSourceContainer.OpcUaConnectionDelay;
            // Only a queue size of exactly 1 checks the box; any other stored size, such as 0 or
            // 5, reads as unchecked.
            this.UseSingleItemQueueSize.Value = this.DataSourceContainer.OpcUaQueueSize == 1;
            this.SamplingInterval.Value = this.DataSourceContainer.OpcUaSamplingInterval;
            this.UsePollGroupValues.Value = this.DataSourceContainer.OpcUaUsePollGroupValues;
        }

        /// <summary>
        /// Validates the property page.
        /// </summary>
        /// <returns>Value indicating whether the property page was validated successfully.</returns>
        public bool Validate()
        {
            string errorMessage;

            // Both bounds show the same message with the range 1 to the runtime's largest subscription count,
            // so zero and too-large values read identically to the user.
            if (this.MaxSubscriptions.Value < 1)
            {
                errorMessage = string.Format(TextsIde.OpcUaClientCommunicationSettingsPropertyPage_MaxSubscriptions_ValidationError, 1, ApplicationConstantsCF.OpcUaMaxSubscriptionsMaxValue);
                this.MessageBoxService.Show(errorMessage, TextsIde.Error);
                return false;
            }

            if (this.MaxSubscriptions.Value > ApplicationConstantsCF.OpcUaMaxSubscriptionsMaxValue)
            {
                errorMessage = string.Format(TextsIde.OpcUaClientCommunicationSettingsPropertyPage_MaxSubscriptions_ValidationError, 1, ApplicationConstantsCF.OpcUaMaxSubscriptionsMaxValue);
                this.MessageBoxService.Show(errorMessage, TextsIde.Error);
                return false;
            }

            // Allowed range is 1 to MaxItemsPerSubscription inclusive.
            if (this.MaxSubscriptionItems.Value < 1 || this.MaxSubscriptionItems.Value > OpcUaClientCommunicationSettingsPropertyPageViewModel.MaxItemsPerSubscription)
            {
                errorMessage = string.Format(TextsIde.OpcUaClientCommunicationSettingsPropertyPage_MaxItemsPerSubscription_ValidationError, 1, OpcUaClientCommunicationSettingsPropertyPageViewModel.MaxItemsPerSubscription);
                this.MessageBoxService.Show(errorMessage, TextsIde.Error);
                return false;
            }

            // A negative delay is not rejected but clamped to 0, and validation continues.
            if (this.ConnectionDelay.Value < 0)
            {
                this.ConnectionDelay.Value = 0;
            }

            // With poll group values on, the entered sampling interval and queue setting are
            // overwritten, so Apply stores UpdateRateMilliseconds and a queue size of 0 whatever
            // the user typed.
            if (this.UsePollGroupValues.Value)
            {
                this.SamplingInterval.Value = OpcUaClientCommunicationSettingsPropertyPageViewModel.UpdateRateMilliseconds;
                this.UseSingleItemQueueSize.Value = false;
            }

            // Validate can change values as a side effect, so it should run before Apply for the
            // clamping and overrides to be stored.
            return true;
        }

        /// <summary>
        /// Applies the entered property values to the data source container.
        /// </summary>
        public void Apply()
        {
            this.DataSourceContainer.OpcUaMaxSubscriptions = this.MaxSubscriptions.Value;
            this.DataSourceContainer.OpcUaMaxSubscriptionItems = this.MaxSubscriptionItems.Value;
            this.DataSourceContainer.OpcUaConnectionDelay = this.ConnectionDelay.Value;
            // The flag maps to a queue size: true gives 1 and false gives 0. A size above 1 loaded
            // in Initialize is therefore saved as 0.
            this.DataSourceContainer.OpcUaQueueSize = Convert.ToUInt32(this.UseSingleItemQueueSize.Value);
            this.DataSourceContainer.OpcUaUsePollGroupValues = this.UsePollGroupValues.Value;
            this.DataSourceContainer.OpcUaSamplingInterval = this.SamplingInterval.Value;
        }
    }
}
