namespace TransferGUI.Utilities.Enums
{
    /// <summary>
    /// Overall outcome of a transfer run, from not started through full, partial or failed
    /// completion.
    /// </summary>
    internal enum StatusSummary
    {
        None,
        InProgress,
        Success,
        PartialSuccess,
        Failure,
    }
}
