/*
 * Key for caching string measurements by text and font, with a comparer whose hash is cheap
 * because it uses only the font hash and the first and last characters of the text.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls
{
    public class MeasureStringCacheKey
    {
        private readonly string text;
        private readonly int fontHashCode;

        public MeasureStringCacheKey(string text, Font font)
        {
            this.text = text;
            // The font is reduced to a sum of the hashes of its name, style and size; a null font
            // gives 0.
            this.fontHashCode = font == null ? 0 : font.Name.GetHashCode()
                           + font.Style.GetHashCode()
                           + font.Size.GetHashCode();
        }

        public string Text
        {
            get { return text; }
        }

        public int FontHashCode
        {
            get { return fontHashCode; }
        }

        public class EqualityComparer : IEqualityComparer<MeasureStringCacheKey>
        {
            public bool Equals(MeasureStringCacheKey firstKey, MeasureStringCacheKey secondKey)
            {
                return firstKey.FontHashCode == secondKey.FontHashCode && firstKey.Text == secondKey.Text;
            }

            public int GetHashCode(MeasureStringCacheKey key)
            {
                int hash = key.FontHashCode;
                if (key.Text.Length > 0)
                {
                    char firstChar = key.Text[0];
                    char lastChar = key.Text[key.Text.Length - 1];
                    // Example: the text "ab" with font hash h gives ((851 + 97) * 37 + 98) * 37 +
                    // h = 1301438 + h. Empty text returns the font hash unchanged.
                    hash = ((unchecked(23 * 37) + (int)firstChar) * 37 + (int)lastChar) * 37 + hash;
                }

                return hash;
            }
        }
    }
}
