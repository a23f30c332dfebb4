/*
 * Sets the localized transfer texts' culture from the given name, or the installed UI culture if
 * none is given; an unknown name falls back to a culture named in the string table.
 */
using Transfer.Resources;

internal static class CultureConfig
{
    public static void ApplyUiCulture(string userCultureName)
    {
        try
        {
            TransferLibTexts.Culture = string.IsNullOrEmpty(userCultureName) ? System.Globalization.CultureInfo.InstalledUICulture : new System.Globalization.CultureInfo(userCultureName);
        }
        catch (System.Globalization.CultureNotFoundException)
        {
            TransferLibTexts.Culture = new System.Globalization.CultureInfo(StringTable.GetString(20633));
        }
    }
}
