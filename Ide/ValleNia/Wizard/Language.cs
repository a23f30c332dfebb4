namespace ValleNia.Wizard
{
    /// <summary>
    /// A language the installer can be set to: its name as shown to the user and its culture code.
    /// </summary>
    public class Language
    {
        public Language(string displayName, string languageCode)
        {
            this.DisplayName = displayName;
            this.LanguageCode = languageCode;
        }

        public string DisplayName { get; private set; }

        public string LanguageCode { get; private set; }

        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
