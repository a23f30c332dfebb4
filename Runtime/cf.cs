// Stands in for the lookup of the code's hidden strings: their text is not in the sources, so each call hands back what it is given.

/// <summary>
/// Resolves the hidden strings of the code. No table is held: the given string comes back unchanged.
/// </summary>
public static class cf
{
    /// <summary>
    /// Returns <paramref name="value"/> as given; <paramref name="key"/> is not used.
    /// </summary>
    public static string bwt(string value, int key)
    {
        return value;
    }
}
