namespace Peldevio.ApplicationFramework.Resources.Texts.Properties
{
    /// <summary>
    /// Names in the registry of a panel that the runtime reads and writes.
    /// </summary>
    public static class Texts
    {
        public static class RegistryKeys
        {
            /// <summary>
            /// The key (under HKEY_LOCAL_MACHINE) that holds the runtime's settings common to all projects.
            /// </summary>
            public const string CommonKey = @"SOFTWARE\Peldevio";
        }

        public static class RegistryValueNames
        {
            /// <summary>
            /// Set once the drivers are registered on the panel's current image; a new image comes without it.
            /// </summary>
            public const string NewWithdrawnImage = "NewWithdrawnImage";
        }
    }
}
