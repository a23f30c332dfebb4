// Stands in for the lookup of the code's hidden numbers: their values are not in the sources, so each call hands back what it is given.

/// <summary>
/// Resolves the hidden numbers of the designer tools. No table is held: the given value comes back unchanged.
/// </summary>
internal static class dgn
{
    /// <summary>
    /// Returns <paramref name="value"/> as given.
    /// </summary>
    public static int aaiv(int value)
    {
        return value;
    }

    /// <summary>
    /// Returns <paramref name="value"/> as given, as a floating point number.
    /// </summary>
    public static double aaiy(int value)
    {
        return value;
    }
}
