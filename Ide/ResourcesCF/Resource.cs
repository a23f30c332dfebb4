using Peldevio.ApplicationFramework.LanguageOperations;

namespace ResourcesCF
{
    /// <summary>
    /// The controls' runtime texts, looked up by resource name (the name itself when no text has it).
    /// </summary>
    internal static class Resource
    {
        public static class ResourceManager
        {
            public static string GetString(string name)
            {
                return RuntimeLocalization.GetString(name);
            }
        }
    }
}
