// Stands in for the lookup of the code's hidden strings: their text is not in the sources, so each call hands back what it is given.

/// <summary>
/// Resolves the hidden strings of the SQLite storage. No table is held: the given string comes back unchanged.
/// </summary>
internal static class ResourceStringDecoder
{
  /// <summary>
  /// Returns <paramref name="value"/> as given; <paramref name="id"/> is not used.
  /// </summary>
  public static string Decode(string value, int id)
  {
    return value;
  }
}
