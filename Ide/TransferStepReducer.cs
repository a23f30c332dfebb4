using ReduiX;
using TransferGUI.Utilities.Enums;

/// <summary>
/// The store's CurrentTransferStep: the wizard step the user moved to. Set by <see cref="TransferStepChangedAction"/>.
/// </summary>
internal class TransferStepReducer : Reducer<TransferSteps>
{
    protected override TransferSteps Reduce(TransferSteps state, ReduxAction action)
    {
        return action is TransferStepChangedAction a ? a.CurrentTransferStep : state;
    }
}
