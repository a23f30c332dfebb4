namespace Peldevio.ApplicationFramework.Tools.Email
{
    /// <summary>
    /// The e-mail device's file: the device manager saves a device as its name with this extension.
    /// </summary>
    internal static class Constants
    {
        public const string DeviceExtension = ".Config.xml";
    }
}
