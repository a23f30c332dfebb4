namespace Transfer.Communication
{
    /// <summary>
    /// The outcome of comparing the project version on a terminal with the local project.
    /// </summary>
    public enum VerifyProjectVersionsResult
    {
        Success,
        Match,
        DoesNotMatch,
        Failed,
        Disconnected,
        TimedOut
    }
}
