/*
 * Holds one language's key-to-text table loaded from a language file via the serializer.
 * LoadResources swaps in a whole new dictionary rather than merging into the old one, and Clear
 * empties whichever dictionary is current.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class MultiLanguageFileCacheBase
    {
        protected readonly MultiLanguageSerializer m_MultiLanguageSerializer;

        protected Dictionary<string, string> m_Texts;


        public MultiLanguageFileCacheBase()
        {
            m_MultiLanguageSerializer = new MultiLanguageSerializer();
            // The capacity of 500 only pre-sizes this starting dictionary, because the first
            // LoadResources call replaces it.
            m_Texts = new Dictionary<string, string>( 500 );  // use a capacity for a better performance
        }

        public virtual void LoadResources(string languageName, string filePath)
        {
            m_Texts = m_MultiLanguageSerializer.LoadTextsFromLngFile(languageName, filePath);
        }

        /// <summary>
        /// Clears the cache.
        /// </summary>
        public virtual void Clear()
        {
            m_Texts.Clear();
        }
    }
}
