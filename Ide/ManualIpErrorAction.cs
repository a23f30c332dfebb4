/*
 * Action message flagging whether the manually entered IP address has an error.
 */
using ReduiX;

class ManualIpErrorAction : ReduxAction
{
    public bool ManuallyEnteredIpAddressHasError { get; set; }
}
