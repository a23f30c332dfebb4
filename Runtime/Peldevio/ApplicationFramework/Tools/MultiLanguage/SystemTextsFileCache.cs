/*
 * Hands callers the base cache's text dictionary itself, so edits through it change the cache.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
	public class SystemTextsFileCache : MultiLanguageFileCacheBase
	{
		public Dictionary<string, string> GetSystemTexts()
		{
			return m_Texts;
		}
	}
}
