namespace Transfer.Communication
{
    /// <summary>
    /// The operating system of a terminal, as its information reply tells it.
    /// </summary>
    public enum PlatformIdentity
    {
        Unknown = 0,
        WinCE
    }
}
