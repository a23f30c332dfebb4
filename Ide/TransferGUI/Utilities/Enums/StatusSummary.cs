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
        /// <summary>Some panels carry warnings.</summary>
        Warnings,
        /// <summary>Some panels succeeded and others failed, none with warnings.</summary>
        SuccessAndFailuresWithoutWarnings,
        /// <summary>No outcome could be told from the panels.</summary>
        Unknown,
        // The names the other transfer views use for the same outcomes.
        StandBy = None,
        Successful = Success,
        Partial = PartialSuccess,
        Failed = Failure,
        Failures = Failure,
    }
}
