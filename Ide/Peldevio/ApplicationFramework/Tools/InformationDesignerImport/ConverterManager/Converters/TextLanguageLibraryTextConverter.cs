namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Converts a textelement of the textlanguage library.
    /// </summary>
    [ElementConverter("Textlanguagelibrarytext")]
    public class TextLanguageLibraryTextConverter : ConverterBase
    {
        /// <summary>
        /// Gets the name of the language this textlibrary entry belongs to.
        /// </summary>
        private string LanguageName
        {
            get { return ((TextLibraryTableConverter)this.ParentConverter).LanguageName; }
        }

        /// <summary>
        /// Does the convert.
        /// </summary>
        protected override void DoConvert()
        {
            // An overriding translation takes precedence; without one, the original translation is
            // imported only from a monochrome source panel.
            var overrideTranslation = this.GetValueAsBool("LanguagesSwitch");

            if (overrideTranslation)
            {
                // override translated text
                this.ExtractOverridingTranslatedTextLibraryText();
            }
            else
            {
                if (this.InformationDesignerImportService.SourcePanelIsMonochrome)
                {
                    // original translated text
                    this.ExtractOriginalTranslatedTextLibraryText();
                }
            }

            base.DoConvert();
        }

        private void ExtractOriginalTranslatedTextLibraryText()
        {
            // Original translations are stored under "Base." plus the name, overrides under "Sm."
            // plus the name, so the two never share a key.
            var unKey = "Base." + this.GetValue("TextLibraryName", false);

            // ModBusFail is skipped because adding it would overwrite a protected error message
            // entry in the language library.
            if (unKey == "Base.ModBusFail")
            {
                // This cannot be added because it would overwrite a specific error message string in the Language Library which is currently not allowed.
                // The UN entry is not used at the specific item anyway.
                // see GE 1798372 - ModBusFail language specific
                return;
            }

            var translation = this.GetValue("TextLibraryTranslation", false);

            if (string.IsNullOrEmpty(translation))
            {
                // do not add empty translation texts
                return;
            }

            // Entries whose language has no table in the repository are dropped silently.
            if (!this.ConverterManager.ConverterRepository.MultiLanguageTextLibrary.TryGetValue(this.LanguageName, out var languageTable))
            {
                return;
            }

            // Add is used rather than the indexer, so whether a repeated key is rejected depends
            // on the language table type.
            languageTable.Add(unKey, translation);
        }

        private void ExtractOverridingTranslatedTextLibraryText()
        {
            var unKey = "Sm." + this.GetValue("TextLibraryName", false);
            var xmlCodeEncodedString = this.GetValue("TextLibraryTranslationOverride", false);
            if (string.IsNullOrEmpty(xmlCodeEncodedString))
            {
                return;
            }

            var translation = DecodeFromXmlCode(xmlCodeEncodedString);

            // write strings to UN-Library
            if (!this.ConverterManager.ConverterRepository.MultiLanguageTextLibrary.TryGetValue(this.LanguageName, out var languageTable))
            {
                return;
            }

            languageTable.Add(unKey, translation.ToString());
        }

        /// <summary>
        /// The input is hex code units separated by '#', each decoded as one UTF-16 char. An empty
        /// segment, such as one from a trailing '#', makes ushort.Parse throw.
        /// </summary>
        private static StringBuilder DecodeFromXmlCode(string encodedString)
        {
            var translation = new StringBuilder();
            var languageTextLibraryTextXmlCodes = encodedString.Split(new[] { '#' });

            foreach (var xmlChar in languageTextLibraryTextXmlCodes)
            {
                var decodedChar = (char)ushort.Parse(xmlChar, NumberStyles.AllowHexSpecifier);
                translation.Append(decodedChar);
            }

            return translation;
        }
    }
}
