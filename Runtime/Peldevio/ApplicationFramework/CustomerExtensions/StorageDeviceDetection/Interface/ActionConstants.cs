namespace Peldevio.ApplicationFramework.CustomerExtensions.StorageDeviceDetection.Interface
{
    /// <summary>
    /// Defines action names for "Write Audit Trail" Action
    /// </summary>
    public class ActionConstants
    {
        /// <summary>
        /// Resource key used for the action's localized texts; keep it in step with the resource
        /// file entries.
        /// </summary>
        public const string StorageDeviceDetectionActionResourceKey = "StorageDeviceDetection";
        public const string StorageDeviceDetectionActionName = "Storage Device Detection";
    }
}
