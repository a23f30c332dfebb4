namespace TransferGUI.Utilities.Enums
{
    /// <summary>
    /// How strictly local and remote versions must agree; the last value accepts any version.
    /// </summary>
    public enum VersionComparerType
    {
        DefaultVersionComparer,
        MajorMinorVersionComparer,
        AlwaysTrueVersionComparer,

        // The names the comparers and the IDE transfer give the same values (Legacy: no comparer
        // registered, compared strictly).
        Default = DefaultVersionComparer,
        MajorMinor = MajorMinorVersionComparer,
        AlwaysTrue = AlwaysTrueVersionComparer,
        Legacy = DefaultVersionComparer
    }
}
