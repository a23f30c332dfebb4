using System.Globalization;

/// <summary>
/// Look-up of the engine's hidden strings by number. No decoder is held here: the number is handed back as it
/// is given (as text).
/// </summary>
internal static class StringLookup
{
    internal static string nh(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
