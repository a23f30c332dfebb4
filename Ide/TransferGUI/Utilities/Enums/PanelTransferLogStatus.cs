namespace TransferGUI.Utilities.Enums
{
    /// <summary>
    /// The state of one panel in the transfer log, from waiting through verifying and transferring to the outcome.
    /// </summary>
    internal enum PanelTransferLogStatus
    {
        Pending,
        AwaitingValidating,
        ReadyToTransfer,
        Verifying,
        VerifySuccess,
        VerifyFail,
        VerificationFailed,
        PasswordVerificationFailed,
        Transfer,
        Transferring,
        Successful,
        Unsuccessful
    }
}
