/*
 * An immutable pair of a lookup key and its fallback text; ApplyTexts sends a uint key to text-ID
 * lookup and any other key to string lookup.
 */
namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class TranslationValuePair
    {
        private readonly object m_key;
        private readonly string m_defaultText;

        public TranslationValuePair(object key, string defaultText)
        {
            m_key = key;
            m_defaultText = defaultText;
        }

        public object Key { get { return m_key; } }
        public string DefaultText { get { return m_defaultText; } }
    }

}
