namespace Transfer
{
    /// <summary>
    /// The kind of a progress report of a transfer.
    /// </summary>
    public enum TransferStatus
    {
        Verbose,
        InProgress,
        Percentage,
        Success,
        SuccessEvent,
        Failure,
        FailureEvent,
        VerificationFailure,
        Error,
        Exception,
        TimedOut
    }
}
