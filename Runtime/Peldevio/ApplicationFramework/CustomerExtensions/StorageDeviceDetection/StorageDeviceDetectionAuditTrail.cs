using System;
using System.ComponentModel.Composition;
using System.Management;

namespace Peldevio.ApplicationFramework.CustomerExtensions.StorageDeviceDetection
{
    /// <summary>
    /// Desktop variant of the audit trail that watches WMI for USB controller devices appearing and
    /// disappearing.
    /// </summary>
    public class StorageDeviceDetectionAuditTrail : StorageDeviceDetectionAuditTrailCF
    {
        /// <summary>
        /// Device names are matched against these values before anything reaches the audit trail.
        /// </summary>
        private static readonly string[] ValidDeviceTypes = { "work", "FLASH" };

        ManagementEventWatcher deviceInsertedWatcher = null;
        ManagementEventWatcher deviceRemovedWatcher = null;

        /// <inheritdoc />
        public override void Dispose()
        {
            // Each watcher is null until InitializeListeners creates it, and stays null when no
            // disk drives were found, so every step checks first.
            if (deviceInsertedWatcher != null)
            {
                deviceInsertedWatcher.Stop();
            }

            if (deviceRemovedWatcher != null)
            {
                deviceRemovedWatcher.Stop();
            }

            // Handlers are detached only after both watchers are stopped, so no event arrives
            // while the watchers are torn down.
            if (deviceInsertedWatcher != null)
            {
                deviceInsertedWatcher.EventArrived -= DeviceInsertedEvent;
            }

            if (deviceRemovedWatcher != null)
            {
                deviceRemovedWatcher.EventArrived -= DeviceRemovedEvent;
            }

            base.Dispose();
        }

        /// <inheritdoc />
        public override void InitializeListeners()
        {
            //Running on a Desktop
            ManagementObjectSearcher InstalledPrinterDrivers = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");

            // With no disk drives reported, no watchers are created and Dispose has nothing to
            // stop.
            if (InstalledPrinterDrivers.Get().Count == 0)
                return;

            // WITHIN 1 makes WMI poll once a second, so an insertion can be reported up to about a
            // second late.
            WqlEventQuery insertQuery = new WqlEventQuery("SELECT * FROM __InstanceCreationEvent WITHIN 1 WHERE TargetInstance ISA 'Win32_USBControllerDevice'");
            deviceInsertedWatcher = new ManagementEventWatcher(insertQuery);
            deviceInsertedWatcher.EventArrived += new EventArrivedEventHandler(DeviceInsertedEvent);

            // Start listening for events
            deviceInsertedWatcher.Start();

            WqlEventQuery removeQuery =
                new WqlEventQuery("SELECT * FROM __InstanceDeletionEvent WITHIN 1 WHERE TargetInstance ISA 'Win32_USBControllerDevice'");

            deviceRemovedWatcher = new ManagementEventWatcher(removeQuery);
            deviceRemovedWatcher.EventArrived += new EventArrivedEventHandler(DeviceRemovedEvent);

            // Start listening for events
            deviceRemovedWatcher.Start();
        }

        /// <summary>
        /// Handles a Device Inserted event for all of the testing of the actual detection
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArrivedEventArgs containing details of the event</param>
        protected virtual void DeviceInsertedEvent(object sender, EventArrivedEventArgs e)
        {
            HandleDeviceEvent(true, e);
        }

        /// <summary>
        /// Handles a Device Removed event for all of the testing of the actual detection
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">The EventArrivedEventArgs containing details of the event</param>
        protected virtual void DeviceRemovedEvent(object sender, EventArrivedEventArgs e)
        {
            HandleDeviceEvent(false, e);
        }

        private void HandleDeviceEvent(bool deviceInserted, EventArrivedEventArgs e)
        {
            string driveName = "";
            string deviceType = "";

            // Any failure reading the event, such as a missing property or a null value, is
            // swallowed and the drive name becomes "Error".
            try
            {
                ManagementBaseObject mngObj = (ManagementBaseObject)e.NewEvent["TargetInstance"];
                driveName = mngObj.Properties["Dependent"].Value.ToString();
                deviceType = mngObj.Properties["__CLASS"].Value.ToString();
            }
            catch (Exception)
            {
                driveName = "Error";
            }

            // Only a name that passes the device-type check is passed on as a detected device.
            if (IsValidDeviceType(ValidDeviceTypes, driveName))
            {
                HandleDetectedDevice(deviceInserted, driveName, deviceType);
            }
        }
    }
}
