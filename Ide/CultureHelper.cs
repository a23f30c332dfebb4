using System.Globalization;
using TransferGUI.Resources;

/// <summary>
///     This class ensures that the culture used throughout the application is set.
/// </summary>
internal static class CultureHelper
{
	/// <summary>
	///     Sets the current culture(s) the application should be running at.
	/// </summary>
	/// <param name="targetCulture">
	///     (Optional) The new target culture. Will use the installed UI culture of the operating system if the
	///     string is <c>null</c> or empty.
	/// </param>
	public static void SetCulture(string targetCulture)
	{
		// Null or empty uses the OS UI culture; an unknown culture name falls back to en-US.
		try
		{
			TransferTexts.Culture = string.IsNullOrEmpty(targetCulture)
				? CultureInfo.InstalledUICulture
				: new CultureInfo(targetCulture);
        }
        catch (CultureNotFoundException)
		{
			// Reached when the name is not a valid culture, e.g. "xx-YY".
			TransferTexts.Culture = new CultureInfo("en-US");
		}
	}
}
