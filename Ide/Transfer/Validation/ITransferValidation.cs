namespace Transfer.Validation
{
    /// <summary>
    /// The outcome of checking a project's storage tables against a terminal's.
    /// </summary>
    public interface ITransferValidation
    {
        bool ProjectGuidsMatch { get; }

        bool IsDatabaseModified { get; }
    }
}
