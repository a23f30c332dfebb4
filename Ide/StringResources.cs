/// <summary>
/// The look-up of the project merge's hidden strings by number. No decoding is done here: the
/// number comes back as the string.
/// </summary>
internal static partial class StringResources
{
    public static string Lookup(int id)
    {
        return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
