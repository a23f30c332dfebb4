/*
 * Displays how many data items are connected, shown against the licensed limit when one exists.
 * The control subscribes to the counting service's count event and to license settings changes. It
 * recomputes the text from the event arguments or from the service's current values. Disposing
 * through IDisposable removes both subscriptions.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Events;
    using Peldevio.ApplicationFramework.Interfaces.License;

    public class DataItemUsageCounter : System.Windows.Controls.TextBlock, System.IDisposable
    {
        private IDataItemCountingService _dataItemCountingService;
        public DataItemUsageCounter()
        {
            DataItemCountingService.DataItemCountEvent += OnDataItemCountingServiceDataItemCountEvent;
            var licenseService = Core.Api.Service.ServiceContainerCF.GetService<ILicenseServiceIDE>();
            if (licenseService is not null)
            {
                licenseService.SettingsChanged += LicenseServiceSettingsChanged;
            }

            // Fills the text immediately instead of waiting for the first event.
            OnItemCountChanged(DataItemCountingService.ConnectedDataItems, DataItemCountingService.MaxConnectedItems);
        }

        private void LicenseServiceSettingsChanged(object sender, System.EventArgs e)
        {
            OnItemCountChanged(DataItemCountingService.ConnectedDataItems, DataItemCountingService.MaxConnectedItems);
        }

        public IDataItemCountingService DataItemCountingService
        {
            get
            {
                if (_dataItemCountingService == null)
                {
                    // Uses GetServiceSafe and caches the result; a null result is looked up again
                    // on the next access.
                    _dataItemCountingService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IDataItemCountingService>();
                }

                return _dataItemCountingService;
            }
        }

        private void OnDataItemCountingServiceDataItemCountEvent(object sender, DataItemCountEventArgs e)
        {
            OnItemCountChanged(e.ConnectedItems, e.ConnectedLimit);
        }

        private void OnItemCountChanged(int usedTags, int maxTag)
        {
            // Updates arriving on a thread other than the control's dispatcher thread are ignored
            // rather than marshalled, so the text stays as it was until a later update.
            if (!CheckAccess())
            {
                return;
            }

            // A positive limit shows used against limit; for example, 120 of 100 ends in "120 /
            // 100" in red, while 80 of 100 is black.
            if (maxTag > 0)
            {
                Text = string.Concat(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.DataItemUsageCounterTagsUsed, " ", usedTags, " / ", maxTag);
                if (usedTags > maxTag)
                {
                    Foreground = System.Windows.Media.Brushes.Red;
                    return;
                }

                Foreground = System.Windows.Media.Brushes.Black;
                return;
            }

            // A limit of zero or less shows only the used count and leaves the current foreground
            // unchanged.
            Text = Peldevio.ApplicationFramework.Resources.Texts.TextsIde.DataItemUsageCounterTagsUsed + " " + usedTags;
        }

        private void DetachEventHandlers()
        {
            if(DataItemCountingService != null) DataItemCountingService.DataItemCountEvent -= OnDataItemCountingServiceDataItemCountEvent;
            // The license service is looked up again rather than stored, so unsubscription applies
            // to whatever instance the container returns now.
            var licenseService = Core.Api.Service.ServiceContainerCF.GetService<ILicenseServiceIDE>();
            if (licenseService != null)
            {
                licenseService.SettingsChanged -= LicenseServiceSettingsChanged;
            }
        }

        /// <summary>
        /// Explicit implementation, so the handlers are detached only when Dispose is called
        /// through IDisposable.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            DetachEventHandlers();
        }
    }
}
