/*
 * Scales font sizes by a percentage offset and clamps them to 6–128. Reads the current language
 * and font-template switches from an injected multi-language service that may be null. The static
 * scaling methods need no instance; the instance methods return null or false when the service or
 * its server is absent.
 */
using System;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class FontHelperCF
    {
        private readonly IMultiLanguageServiceCF multiLanguageService;

        private const int MIN_FONT_SIZE = 6;
        private const int MAX_FONT_SIZE = 128;

        public FontHelperCF(IMultiLanguageServiceCF multiLanguageServiceCF)
        {
            multiLanguageService = multiLanguageServiceCF;
        }

        public static int GetScaledFontSize(int initialFontSize, int offset)
        {
            // The offset is a percentage of the initial size: 10 with offset 25 gives 12.5, which
            // Math.Round (to even) turns into 12.
            var fontSize = initialFontSize + offset * (float)initialFontSize / 100f;
            return GetSafeFontSizeLimit((int)Math.Round(fontSize));
        }

        public static double GetScaledFontSize(double initialFontSize, int offset)
        {
            // The double is truncated before scaling, so 10.9 is treated as 10.
            return GetScaledFontSize((int)initialFontSize, offset);
        }

        public ILanguageInfo GetCurrentLanguage()
        {
            // Index 0 means no current language and yields null; null also results when no
            // language has the matching index.
            return multiLanguageService != null && multiLanguageService.CurrentLanguageIndex != 0
                ? multiLanguageService.Languages.FirstOrDefault(lang => lang.Index == multiLanguageService.CurrentLanguageIndex)
                : null;
        }

        public bool FontTemplatesEnabled()
        {
            return multiLanguageService?.MultiLanguageServer != null && multiLanguageService.MultiLanguageServer.FontTemplatesEnabled;
        }

        public bool SystemDialogFontTemplatesEnabled()
        {
            return multiLanguageService?.MultiLanguageServer != null && multiLanguageService.MultiLanguageServer.SystemDialogFontTemplatesEnabled;
        }

        private static int GetSafeFontSizeLimit(int fontSize)
        {
            if (fontSize < MIN_FONT_SIZE)
                return MIN_FONT_SIZE;

            if (fontSize > MAX_FONT_SIZE)
                return MAX_FONT_SIZE;

            return fontSize;
        }
    }
}
