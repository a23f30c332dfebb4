internal static partial class StringExtensions
{
    /// <summary>
    /// An empty toCheck is found at index 0, so the method returns true.
    /// </summary>
    public static bool ContainsWithComparison(this string source, string toCheck, System.StringComparison comp)
    {
        return source.IndexOf(toCheck, comp) >= 0;
    }
}
