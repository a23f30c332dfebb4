namespace Peldevio.ApplicationFramework.Tools.Transfer.VersionComparer
{
    /// <summary>
    /// How strictly a vNext comparer matches the project version with the target's.
    /// </summary>
    public enum VNextVersionComparerType
    {
        Default,
        MajorMinor,
        AlwaysTrue
    }
}
