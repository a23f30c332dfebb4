using Peldevio.ApplicationFramework.LanguageOperations;

namespace ResourcesCF
{
    /// <summary>
    /// The runtime's common texts, looked up by resource name.
    /// </summary>
    internal static class Resources
    {
        public static class CommonCF
        {
            public static string GetString(string name)
            {
                return RuntimeLocalization.GetString(name);
            }
        }
    }
}
