using Core.Api.Event;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.CustomerExtensions.StorageDeviceDetection.Interface;
using Peldevio.ApplicationFramework.CustomerExtensions.StorageDeviceDetection.Resources;

namespace Peldevio.ApplicationFramework.CustomerExtensions.StorageDeviceDetection
{
    /// <summary>
    /// Opens the BEDeviceDetectMsg queue once the project is loaded and writes each detected
    /// storage device to the audit trail.
    /// </summary>
    public partial class StorageDeviceDetectionAuditTrailCF
    {
        #region - Protected Methods -

        /// <summary>
        /// Writes an inserted or removed storage device to the audit trail, unless the audit trail
        /// suppresses the storage device detection action.
        /// </summary>
        /// <param name="deviceInserted">True if the device was inserted, false if it was removed</param>
        /// <param name="deviceDescription">Storage device description</param>
        /// <param name="mountPoint">Mount point of the storage device (the device class on the desktop)</param>
        protected void HandleDetectedDevice(bool deviceInserted, string deviceDescription, string mountPoint)
        {
            if (!_auditTrailService.Value.IsLogActionEnabled(ActionConstants.StorageDeviceDetectionActionName))
            {
                return;
            }

            string message = deviceInserted ? TextsCF.StorageDeviceDetection_Inserted : TextsCF.StorageDeviceDetection_Removed;
            string description = string.IsNullOrEmpty(mountPoint) ? deviceDescription : deviceDescription + " (" + mountPoint + ")";

            _auditTrailService.Value.LogMessage(message, description);
        }

        #endregion

        #region - Private Methods -

        /// <summary>
        /// Creates the message queue and starts listening once the project has finished loading.
        /// </summary>
        private void RootComponentService_ConfigurationLoading(object sender, EventArgs<ConfigurationLoadingState> e)
        {
            if (e.Message != ConfigurationLoadingState.Finished || _msgQueueHandler != System.IntPtr.Zero)
            {
                return;
            }

            _msgQueueHandler = QueueCreate(_msgQueueName);
            _msgQueueListenerThread = QueueListen(_msgQueueHandler);
        }

        #endregion
    }
}
