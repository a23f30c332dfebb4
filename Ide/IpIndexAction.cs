/*
 * Action message pairing an IP address string with an integer index.
 */
using ReduiX;

internal class IpIndexAction : ReduxAction
{
    public string IpAddress { get; set; }
    public int Index { get; set; }
}
