/*
 * Hands callers the base cache's text dictionary itself, so edits through it change the cache.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID
{
	public class TextIDsFileCache : MultiLanguageFileCacheBase
	{
		public Dictionary<string, string> GetTextIDs()
		{
			return m_Texts;
		}
	}

}
