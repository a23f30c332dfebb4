using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.LanguageOperations
{
    /// <summary>
    /// Looks up the runtime's texts by their resource name.
    /// </summary>
    public static class RuntimeLocalization
    {
        /// <summary>
        /// The text of that name in the current UI culture, or the name itself when the runtime has no such text.
        /// </summary>
        public static string GetString(string name)
        {
            return TextsCF.ResourceManager.GetString(name, TextsCF.Culture) ?? name;
        }
    }
}
