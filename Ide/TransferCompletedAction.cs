/*
 * Action messages reporting a transfer outcome per IP address; the subclass adds a log status.
 */
using ReduiX;
using TransferGUI.Utilities.Enums;

class TransferCompletedAction : ReduxAction
{
    public string? IpAddress { get; set; }
    public bool IsSuccess { get; set; }
}

class TransferLogStatusAction : TransferCompletedAction
{
    public PanelTransferLogStatus Status { get; set; }
}
