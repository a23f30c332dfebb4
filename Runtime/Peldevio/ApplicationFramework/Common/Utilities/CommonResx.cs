using Peldevio.ApplicationFramework.LanguageOperations;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// The texts of the property binder's messages, looked up by resource name.
    /// </summary>
    internal static class CommonResx
    {
        public static string BIND_TARGET_NOT_SUPPORTED
        {
            get { return RuntimeLocalization.GetString(nameof(BIND_TARGET_NOT_SUPPORTED)); }
        }

        public static string BIND_FAIL_ON_EXTENDER
        {
            get { return RuntimeLocalization.GetString(nameof(BIND_FAIL_ON_EXTENDER)); }
        }
    }
}
