namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// Folders of the keyboard images below the installation folder (no value shows in the code: each is its own name).
    /// </summary>
    internal static class KeyboardImagesFolders
    {
        public const string Gen = "Gen";
        public const string CacheKbMaintain50 = "CacheKbMaintain50";
        public const string CacheKbInnovators55 = "CacheKbInnovators55";
        public const string Main = "Main";
        public const string Buttons = "Buttons";
        public const string SH4 = "SH4";
        public const string MIPSII_FP = "MIPSII_FP";
        public const string ARM_Final = "ARM_Final";
    }
}
