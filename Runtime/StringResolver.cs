// Stands in for the lookup of the code's hidden strings: their text is not in the sources, so each call hands back what it is given.
using System.Globalization;

/// <summary>
/// Resolves the hidden strings of the code. No table is held: the given string comes back unchanged.
/// </summary>
public static class StringResolver
{
    /// <summary>
    /// Returns <paramref name="value"/> as given; <paramref name="key"/> is not used.
    /// </summary>
    public static string Resolve(string value, int key)
    {
        return value;
    }

    /// <summary>
    /// Returns the given id as text.
    /// </summary>
    public static string GetString(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
