/*
 * Carries the language picked at startup, its keyboard layout and whether a reboot is needed.
 * LanguageIndex starts at -1, and IsValid treats any negative index as unset.
 */
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
	public class StartupLanguageInfo
	{
		public StartupLanguageInfo()
		{
			LanguageIndex = -1;
		}

		public int LanguageIndex { get; set; }
		public IKeyboardLayoutInfo KeyboardLayoutInfo { get; set; }
		public bool RebootRequired { get; set; }

		public bool IsValid => LanguageIndex>=0;
	}
}
