/*
 * Holds the current transfer step, which Clone copies into a new instance.
 */
using TransferGUI.Utilities.Enums;
using Transfer.Utilities;

internal class TransferStepState : ICloneable<TransferStepState>
{
	public TransferSteps CurrentTransferStep { get; set; }

	public TransferStepState(TransferSteps step)
	{
		CurrentTransferStep = step;
	}

	public TransferStepState Clone()
	{
		return new TransferStepState(CurrentTransferStep);
	}
}
