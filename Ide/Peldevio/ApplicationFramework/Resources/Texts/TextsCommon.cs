namespace Peldevio.ApplicationFramework.Resources.Texts
{
    /// <summary>
    /// Column captions of the tag import/export files. The controller caption is the one the OPC
    /// client service gives the import ("Controller {0}", one-based); the others stand as their own names.
    /// </summary>
    public static class TextsCommon
    {
        public static string ControllerName
        {
            get { return "Controller {0}"; }
        }

        public static string DriverModulename
        {
            get { return "DriverModulename"; }
        }

        public static string Public
        {
            get { return "Public"; }
        }
    }
}
