namespace TransferGUI.Utilities.Enums
{
    /// <summary>
    /// Represents the possible results of comparing the local machine to the remote one
    /// </summary>
    internal enum TargetComparisonResult
    {
        /// <summary>
        /// Indicates that they are equivalent.
        /// </summary>
        Match,

        /// <summary>
        /// Indicates that they are the same, but from different platforms.
        /// </summary>
        PlatformMismatch,
        
        /// <summary>
        /// Indicates that they are from the same platform, but different versions.
        /// </summary>
        VersionMismatch,

        /// <summary>
        /// Indicates that the terminal cannot be transferred to or from.
        /// </summary>
        UnsupportedTerminal,
    }
}
