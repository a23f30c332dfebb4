/*
 * Action message carrying the current transfer step value.
 */
using ReduiX;
using TransferGUI.Utilities.Enums;

internal class TransferStepChangedAction : ReduxAction
{
    public TransferSteps CurrentTransferStep { get; set; }
}
