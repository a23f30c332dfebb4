namespace Peldevio.ApplicationFramework.Resources.Texts
{
    /// <summary>
    /// Controller column captions of the tag export: the controller column is the import's
    /// "Controller {0}" (one-based); the default-controller column stands as its own name.
    /// </summary>
    public static class TextsConfiguration
    {
        public static string ControllerColumn
        {
            get { return "Controller {0}"; }
        }

        public static string IsDefaultController
        {
            get { return "IsDefaultController"; }
        }
    }
}
