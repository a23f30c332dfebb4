using Peldevio.ApplicationFramework.LanguageOperations;

namespace Peldevio.ApplicationFramework.Common.Data
{
    /// <summary>
    /// The texts of the data binding messages, looked up by resource name.
    /// </summary>
    internal static class ResourceStrings
    {
        public static string GetString(string name)
        {
            return RuntimeLocalization.GetString(name);
        }
    }
}
