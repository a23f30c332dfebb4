namespace Peldevio.ApplicationFramework.Common.Ide.Locale
{
    /// <summary>
    /// The numbered IDE resource texts ReflectionOnlyHelper logs; no resource holds them, so each
    /// stands as its own name.
    /// </summary>
    internal static class CommonIdeResourcesIde
    {
        public const string String000220 = "String000220";
        public const string String000221 = "String000221";
        public const string String000222 = "String000222";
        public const string String000223 = "String000223";
        public const string String000224 = "String000224";
        public const string String000225 = "String000225";
        public const string String000226 = "String000226";
        public const string String000227 = "String000227";
        public const string String000228 = "String000228";
        public const string String000229 = "String000229";
        public const string String000230 = "String000230";
        public const string String000231 = "String000231";
    }
}
