namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// How long a notification stands, in seconds (the security serializer hands the value on as the notification's timeout).
    /// </summary>
    public enum NotificationSeverity
    {
        WarningHigh = 30
    }
}
