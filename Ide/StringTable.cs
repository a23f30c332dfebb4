/// <summary>
/// The look-up of the transfer parts' hidden strings by number. No decoding is done here: the
/// number comes back as the string.
/// </summary>
internal static class StringTable
{
    public static string GetString(int id)
    {
        return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string Lookup(int id)
    {
        return GetString(id);
    }
}
