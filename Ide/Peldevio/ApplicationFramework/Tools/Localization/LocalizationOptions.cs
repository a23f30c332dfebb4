namespace Peldevio.ApplicationFramework.Tools.Localization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// The IDE's language option: the UI culture the IDE runs in, kept with the user settings.
    /// </summary>
    public class LocalizationOptions
    {
        /// <summary>
        /// The languages the IDE's texts are written in.
        /// </summary>
        public static readonly IList<CultureInfo> SupportedCultures = new[] { CultureInfo.GetCultureInfo("en-US") };

        private string cultureName = SupportedCultures[0].Name;

        /// <summary>
        /// Raised when another language is chosen.
        /// </summary>
        public event EventHandler LanguageChanged;

        /// <summary>
        /// Gets or sets the name of the chosen culture; a culture the IDE does not support is refused.
        /// </summary>
        public string CultureName
        {
            get
            {
                return this.cultureName;
            }

            set
            {
                var culture = SupportedCultures.FirstOrDefault(c => string.Equals(c.Name, value, StringComparison.OrdinalIgnoreCase));
                if (culture == null)
                {
                    throw new ArgumentException(string.Format("The language '{0}' is not supported; supported: {1}", value, string.Join(", ", SupportedCultures.Select(c => c.Name))));
                }

                if (culture.Name == this.cultureName)
                {
                    return;
                }

                this.cultureName = culture.Name;
                this.LanguageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the chosen culture.
        /// </summary>
        public CultureInfo CultureInfo
        {
            get
            {
                return CultureInfo.GetCultureInfo(this.cultureName);
            }
        }

        /// <summary>
        /// The culture's English name followed by its own name, e.g. "German (Germany) - Deutsch (Deutschland)".
        /// </summary>
        public static string GetCombinedEnglishNativeName(CultureInfo culture)
        {
            return culture.EnglishName == culture.NativeName ? culture.EnglishName : string.Format("{0} - {1}", culture.EnglishName, culture.NativeName);
        }
    }
}
