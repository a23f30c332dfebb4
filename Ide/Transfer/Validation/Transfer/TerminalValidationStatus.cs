namespace Transfer.Validation.Transfer
{
    /// <summary>
    /// The outcome of checking that a terminal can take the project.
    /// </summary>
    public enum TerminalValidationStatus
    {
        Success,
        Compatible,
        Incompatible,
        Exception
    }
}
