/*
 * Action message carrying a non-nullable IP address string after an update.
 */
using ReduiX;

internal class IpAddressUpdatedAction : ReduxAction
{
    public string IpAddress { get; set; }
}
