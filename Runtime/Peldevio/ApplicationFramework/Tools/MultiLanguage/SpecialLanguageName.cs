using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// Names of languages that have a fixed place among the languages.
    /// </summary>
    public static class SpecialLanguageName
    {
        /// <summary>
        /// The default language, which holds index 0.
        /// </summary>
        public const string LandlineProjection = ApplicationConstantsCF.DefaultLanguageName;
    }
}
