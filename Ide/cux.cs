// Stands in for the lookup of the code's hidden strings: their text is not in the sources, so each call hands back what it is given.
using System.Globalization;

/// <summary>
/// Resolves the hidden strings of the designer tools. No table is held: the given id comes back as text.
/// </summary>
internal static class cux
{
    /// <summary>
    /// Returns the given id as text.
    /// </summary>
    public static string abdi(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
