/*
 * Caches translations grouped by designer for one culture. LoadResources replaces the whole map
 * with the serializer's result instead of merging into it. GetTextsForType returns the inner
 * dictionary keyed by a type's simple name.
 */
using System.Collections.Generic;

using log4net;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
	public class TextsFileCache : MultiLanguageFileCacheBase
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof (TextsFileCache));
		private Dictionary<string, Dictionary<string, string>> m_Texts;

		public TextsFileCache()
		{
			m_Texts = new Dictionary<string, Dictionary<string, string>>(500);
		}

		public override void LoadResources(string culture, string filePath)
		{
			Log.DebugFormat("Loading cache for culture '{0}'...", culture);
			m_Texts = m_MultiLanguageSerializer.LoadTranslationsGroupedByDesigner(culture, filePath);
		}

		public override void Clear()
		{
			m_Texts.Clear();
		}

		public Dictionary<string, string> GetTextsForType(System.Type type)
		{
			if(m_Texts.TryGetValue(type.Name, out var texts))
				return texts;
			// An unknown type gets a fresh empty dictionary on each call, so anything written into
			// it is not kept in the cache.
			return new Dictionary<string, string>();
		}
	}
}
