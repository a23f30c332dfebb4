namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The app store's image locations that the new-project wizard falls back to when a brand has no
    /// image of its own. No value shows in the code, so each holds its own name.
    /// </summary>
    public static class CloudConstants
    {
        public const string APPSTORE_DEFAULT_IMAGE_PATH = "APPSTORE_DEFAULT_IMAGE_PATH";
        public const string APPSTORE_RESPOURCE_DIR = "APPSTORE_RESPOURCE_DIR";
        public const string NO_APPLICATION_IMAGE = "NO_APPLICATION_IMAGE";
    }
}
