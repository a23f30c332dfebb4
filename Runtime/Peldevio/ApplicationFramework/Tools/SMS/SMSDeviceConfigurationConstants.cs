namespace Peldevio.ApplicationFramework.Tools.SMS
{
    /// <summary>
    /// The SMS device's name and the text a new device starts with.
    /// </summary>
    internal static class SMSDeviceConfigurationConstants
    {
        public const string SMSDeviceFile = "SMS";
        public const string SMSURLDefault = "";
    }
}
