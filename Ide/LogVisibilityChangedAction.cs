/*
 * Action message pairing an IP address with a log-visibility flag for it.
 */
using ReduiX;

internal class LogVisibilityChangedAction : ReduxAction
{
    public string IpAddress { get; set; }
    public bool IsLogVisible { get; set; }
}
