/// <summary>
/// Returns the value of the first exact name=value match; lines containing several '=' signs are
/// skipped, and no match yields an empty string.
/// </summary>
internal static class ConfigParser
{
    public static string GetFieldValue(string[] lines, string fieldName)
    {
        foreach (var line in lines)
        {
            var parts = line.Split('=');
            if (parts.Length == 2 && parts[0] == fieldName)
            {
                return parts[1];
            }
        }

        return string.Empty;
    }
}
