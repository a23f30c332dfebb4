namespace Peldevio.ApplicationFramework.Common
{
    /// <summary>
    /// Names of the values kept under the application's registry keys.
    /// </summary>
    public static class RegistryConfiguration
    {
        public static class Registry
        {
            /// <summary>
            /// The value of the install key that holds the application's path.
            /// </summary>
            public const string Location = nameof(Location);
        }
    }
}
