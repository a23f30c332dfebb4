namespace TransferGUI.Utilities.Enums
{
    /// <summary>
    /// How strictly local and remote versions must agree; the last value accepts any version.
    /// </summary>
    public enum VersionComparerType
    {
        DefaultVersionComparer,
        MajorMinorVersionComparer,
        AlwaysTrueVersionComparer
    }
}
