using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using TransferGUI.Services;

/// <summary>
///     A container of all control template styles in the icon templates resource dictionary.
/// </summary>
internal class PanelIconResources
{
	private const string DefaultPanelIconPath = "pack://application:,,,/TransferGUI;component/Images/Terminal.png";
	private readonly ResourceDictionary m_IconResourceDictionary;
	/// <summary>
	/// Lazily created on first use; no locking, so it is meant for the UI thread only.
	/// </summary>
	private static PanelIconResources m_IconResources;

	/// <summary>
	///     Singleton property
	/// </summary>
	private static PanelIconResources IconResourcesInner => m_IconResources ?? (m_IconResources = new PanelIconResources());

	/// <summary>
	///     Initializes a new instance of the <see cref="PanelIconResources" /> class.
	/// </summary>
	private PanelIconResources()
	{
		// The dictionary is loaded once, when the singleton is first built.
		m_IconResourceDictionary =
			new ResourceDictionary {Source = new Uri("TransferView/Resources/IconTemplates.xaml", UriKind.Relative)};
	}

	/// <summary>
	///     Returns the control template. The image represents what kind of a terminal the terminal very likely
	///     is. Returns <c>null</c> if no control template is defined for the code.
	/// </summary>
	/// <param name="terminalCode">The code which corresponds to terminal type e.g. <c>"8034"</c>.</param>
	public static ControlTemplate GetIconTemplate(string terminalCode)
	{
		// Returns null when the code has no entry; throws if the entry is not a ControlTemplate.
		return (ControlTemplate)IconResourcesInner.m_IconResourceDictionary[terminalCode];
	}

	/// <summary>
	///     Gets the path to the terminal icon.
	/// </summary>
	/// <param name="terminalName">
	///     Name of the terminal.
	/// </param>
	/// <returns>The path to the terminal icon.</returns>
	public static string GetIconPath(string terminalName)
	{
		// A missing service, empty icon folder or empty map all give the default icon.
		var settingsService = ServiceLocator.GetService<TransferSettingsService>();
		var majorPath = settingsService?.PathToTerminalIcons;

		// If the path is not set or if it is set but missing settings 
		if (string.IsNullOrEmpty(majorPath) || settingsService?.TerminalTypeToIconMap == null
		                                    || settingsService.TerminalTypeToIconMap.Keys.Count == 0)
			return DefaultPanelIconPath;

		// Strips a suffix such as " (CP)" so that it cannot decide the match.
		terminalName = RemoveCellPhoneString(terminalName);

		// Now loop through the ICON MAP to find a set name, which is IN THE RECEIVED NAME
        foreach (var key in settingsService.TerminalTypeToIconMap.Keys)
		{
			// The name (device notification name) started with a key
			// e.g. 8110-26/200 starts with 8110, which is an icon set name
			if (terminalName.Contains(key))
			{
				// E.g. folder "C:\Icons" and value "8110.png" give "C:\Icons\8110.png".
				return Path.Combine(majorPath, settingsService.TerminalTypeToIconMap[key]);
			}
		}

		// Otherwise return default terminal
		return DefaultPanelIconPath;
	}

	/// <summary>
	///     Removes the cell phone string e.g. <c>"8110–37.0j (CP)"</c> -> <c>"8110–37.0j"</c>
	/// </summary>
	/// <param name="terminalTypeName">Name of the terminal type e.g. <c>"8110–37.0j (CP)"</c>.</param>
	private static string RemoveCellPhoneString(string terminalTypeName)
	{
		// Remove "(CP)" or any potential version indicators
		const string SubString = " (";
		// Only the first " (" and the first ")" after it are taken out.
		var indexOfSubString = terminalTypeName.IndexOf(SubString, StringComparison.InvariantCulture);

		if (indexOfSubString < 0)
			return terminalTypeName;

		var indexOfCloseBracket = terminalTypeName.IndexOf(")", indexOfSubString, StringComparison.InvariantCulture);

		if (indexOfCloseBracket < 0)
			return terminalTypeName;

		// E.g. "8110–37.0j (CP)": " (" at 10, ")" at 13, so 4 chars are removed, giving
		// "8110–37.0j".
		return terminalTypeName.Remove(indexOfSubString, indexOfCloseBracket - indexOfSubString + 1)
		                       .Trim();
    }
}
