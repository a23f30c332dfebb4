/*
 * Action message listing IP addresses with their old status summary and new transfer log status.
 */
using System.Collections.Generic;
using ReduiX;
using TransferGUI.Utilities.Enums;

class StatusChangedAction : ReduxAction
{
    public List<string> IpAddresses { get; set; }
    public StatusSummary OldStatusType { get; set; }
    public PanelTransferLogStatus NewStatus { get; set; }
}
