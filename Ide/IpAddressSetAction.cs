/*
 * Action message carrying a nullable IP address string that has been set.
 */
using ReduiX;

class IpAddressSetAction : ReduxAction
{
    public string? IpAddress { get; set; }
}
